/*
 * Turns input into horizontal force on the player's rigidbody. Controller calls UpdateMove each
 * physics step while playing, and it does nothing while the quest panel is shown. It turns the
 * player to the camera's yaw, picks an acceleration from time on the ground and input, applies
 * crouch scaling, and pushes velocity toward a target speed, calling VarJump.UpdateJump along the
 * way. accelerationMulti is a one-step multiplier that is reset to 1 after each Move.
 */
using UnityEngine;

[System.Serializable]
public class VarInputMove : MonoBehaviour
{
    private Controller Controller;

    public float _speedZ = 5f;
    public float _speedX = 4f;
    public float _sprintMultiZ = 1.2f;
    public float _speedAirAffect = 0.5f;

    public float _accelerationGround = 12f;
    public float _accelerationAir = 0.01f;
    public float accelerationMulti = 1f;

    public bool debug = true;
    public float sprintMultiZ;
    public Vector3 speedTarget;
    public float _levitateForce;
    public float acceleration;

    public bool ableToStand = true;
    public float _standingSizeY = 1f;
    public float _crouchingSizeY = 0.4f;

    private GameObject body;
    public bool isCrouching = false;

    void Start()
    {
        Controller = GetComponent<Controller>();
        body = transform.Find("body").gameObject;
        // Gravity's y times the fixed step is the velocity change gravity adds per physics step.
        // With -9.81 and 0.02 that is about -0.196.
        _levitateForce = Physics.gravity.y * Time.fixedDeltaTime;
    }

    void FixedUpdate()
    {
        
    }

    void Rotate()
    {
        transform.rotation = Quaternion.Euler(transform.rotation.x, 
            Controller.Cam.transform.eulerAngles.y, 0f);
    }

    void Move()
    {
        if (Controller.Inputs.Shift)
        {
            sprintMultiZ = _sprintMultiZ;
        }
        else
        {
            sprintMultiZ = 1f;
        }

        if (Controller.States.isGrounded)
        {
            // groundedT counts up from zero only while grounded, so air acceleration still applies
            // for the first two physics steps after landing.
            if (Controller.States.groundedT <= 2 * Time.fixedDeltaTime)
            {
                AirAcceleration();
            }
            else
            {
                acceleration = _accelerationGround;
            }
        }
        else
        {
            AirAcceleration();
        }
        // The multiplier applies to whichever branch ran and is reset to 1 at the end of Move, so
        // any boost must be set again before each step.
        acceleration = acceleration * accelerationMulti;

        //Crouch

        if (Input.GetKey(KeyCode.C) || Input.GetKey(KeyCode.LeftControl))
        {
            isCrouching = true;
            body.transform.localScale = new Vector3(1f, _crouchingSizeY, 1f);
        }
        else
        {
            // Standing waits for checkStand to report no ground overhead, so releasing C under a
            // low ceiling keeps the player crouched.
            if (isCrouching && ableToStand)
            {
                isCrouching = false;
                body.transform.localScale = new Vector3(1f, _standingSizeY, 1f);
            }
        }

        //Target
        speedTarget = transform.right * Controller.Inputs.inputKeys.x * _speedX + transform.forward * Controller.Inputs.inputKeys.y * _speedZ * sprintMultiZ;
        // With defaults, full forward input while sprinting targets 5*1.2=6, and crouching halves
        // that to 3.
        if (isCrouching)
        {
            speedTarget *= 0.5f;
        }

        //Velocity
        Vector3 velocity = new Vector3(speedTarget.x - Controller.rb.velocity.x, 0f, 
            speedTarget.z - Controller.rb.velocity.z);
        // The jump may set vertical velocity here. The force below uses only the horizontal gap
        // times acceleration, so a gap of 6 with ground acceleration 12 pushes with 72.
        Controller.Jump.UpdateJump();

        Controller.rb.AddForce(velocity * acceleration);
        accelerationMulti = 1f;
    }

    public void AirAcceleration()
    {
        // With no input in the air the small 0.01 acceleration mostly keeps momentum. With input
        // it is 0.5*12=6 by default, and crouching halves either value.
        if (Controller.Inputs.inputKeys.x == 0f && Controller.Inputs.inputKeys.y == 0f)
        {
            acceleration = _accelerationAir;
        }
        else
        {
                acceleration = _speedAirAffect * _accelerationGround;
        }

        if (isCrouching)
        {
            acceleration *= 0.5f;
        }
    }

    public void UpdateMove()
    {
        if (!Controller.Player.Stats.questP.activeSelf)
        {
            Rotate();
            Move();
        }
    }
}
