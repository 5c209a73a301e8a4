/*
 * Jump timing for the player. UpdateJump, called from VarInputMove each physics step, counts a
 * cooldown down and an after-jump timer up, and allows a jump only when grounded or in coyote time
 * with both timers settled. FrameFirst performs the jump: it sets upward velocity, resets the
 * timers and clears coyote state.
 */
using UnityEngine;

[System.Serializable]
public class VarJump : MonoBehaviour
{
    private Controller Controller;

    public float _velocityY = 4f;
    public float _velocityExtraXmulti = 0.1f;
    public float _coolDownT = 0.1f;
    public float _afterJumpT = 0.06f;

    public bool able;
    public bool debug = true;
    public float coolDownT;
    public float afterJumpT;

    void Start()
    {
        Controller = GetComponent<Controller>();
        afterJumpT = _afterJumpT;
    }

    void FixedUpdate()
    {

    }

    public void FrameFirst()
    {
        able = false;
        coolDownT = _coolDownT;
        afterJumpT = 0f;
        // Clearing coyote state keeps leftover coyote time from allowing a second jump in the air.
        Controller.States.isGroundedCoyote = false;
        Controller.States.isGroundedAll = false;
        Controller.States.coyoteGroundT = 0f;

        Controller.Move.AirAcceleration();
        // Only vertical velocity is replaced; horizontal speed is kept.
        Controller.rb.velocity = new Vector3(Controller.rb.velocity.x, _velocityY, Controller.rb.velocity.z);
    }

    public void UpdateJump()
    {
        coolDownT = Mathf.Clamp(coolDownT - Time.fixedDeltaTime, 0f, _coolDownT);
        // afterJumpT must climb back to _afterJumpT, so with 0.06 and a 0.02 step the next jump
        // needs about three steps.
        afterJumpT = Mathf.Clamp(afterJumpT + Time.fixedDeltaTime, 0f, _afterJumpT);
        able = (Controller.States.isGroundedAll && coolDownT == 0 && afterJumpT == _afterJumpT);
        if (Controller.Inputs.Jump && Controller.Jump.able)
        {
            FrameFirst();
        }
    }

    public void ResetOnTouch()
    {
        coolDownT = 0f;
    }
}
