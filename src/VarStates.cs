/*
 * Works out grounded state each physics step from the isGrounded flag set by CheckGround. While
 * grounded it refills the coyote timer and clears the jump cooldown. After leaving the ground it
 * counts coyote time down, and during that time isGroundedAll stays true so a late jump still
 * works. groundedT tracks time on the ground for VarInputMove.
 */
using UnityEngine;

[System.Serializable]
public class VarStates : MonoBehaviour
{
    private Controller Controller;

    public float _coyoteGroundT = 0.15f;
    public float _coyoteSideT = 0.1f;

    public bool isGroundedAll;
    public bool isGrounded;
    public bool isGroundedCoyote;
    public float coyoteGroundT;
    public float coyoteSideT;

    public float groundedT;

    void Start()
    {
        Controller = GetComponent<Controller>();
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        IsGrounded();
    }

    public void IsGrounded()
    {
        if (isGrounded)
        {
            isGroundedCoyote = false;
            Controller.States.coyoteGroundT = Controller.States._coyoteGroundT;
            Controller.Jump.coolDownT = 0f;
        }
        else
        if (Controller.States.coyoteGroundT > 0f)
        {
            isGroundedCoyote = true;
            // The upper bound is the current value, so the clamp only stops it below zero. With
            // 0.15 and a 0.02 step, coyote lasts about eight steps.
            Controller.States.coyoteGroundT = Mathf.Clamp(Controller.States.coyoteGroundT - Time.fixedDeltaTime, 
                0f, Controller.States.coyoteGroundT);
        }
        else
        {
            Controller.States.isGroundedCoyote = false;
        }

        isGroundedAll = (isGrounded || isGroundedCoyote);

        if (isGrounded)
        {
            // This also zeroes the jump cooldown, just as the grounded branch above does.
            ResetOnTouch();
        }

        if (isGrounded)
        {
            groundedT += Time.fixedDeltaTime;
        }
        else
        {
            groundedT = 0;
        }
    }

    public void ResetOnTouch()
    {
        Controller.Jump.ResetOnTouch();
    }
}
