/*
 * Gathers movement axes, mouse deltas and three key groups (jump, shift and reset) into public
 * fields that movement and camera code read. InputRead runs both from Update and from
 * Controller.FixedUpdate. Key flags are only ever set to true there, so a press seen in any
 * rendered frame stays latched until InputEnd clears all flags at the end of the physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inputs : MonoBehaviour
{
    [SerializeField] public Vector2 inputKeys = Vector2.zero;
    [SerializeField] public Vector2 inputMouse = Vector2.zero;

    /// <summary>
    /// Each list can hold several bindings, and a flag is set when any key in its list matches.
    /// </summary>
    public List<KeyCode> KeyJump = new List<KeyCode> { KeyCode.Space };
    public bool JumpDown;
    public bool Jump;
    public bool JumpUp;

    public List<KeyCode> KeyShift = new List<KeyCode> { KeyCode.LeftShift, KeyCode.RightShift };
    public bool ShiftDown;
    public bool Shift;
    public bool ShiftUp;

    public List<KeyCode> KeyReset = new List<KeyCode> { KeyCode.R };
    public bool ResetDown;
    public bool Reset;
    public bool ResetUp;

    void Update()
    {
        InputRead();
    }

    void FixedUpdate()
    {
        
    }

    public void InputRead()
    {
        // Movement axes use the unsmoothed GetAxisRaw, while the mouse uses GetAxis deltas, which
        // are scaled by sensitivity later in CamFollow.
        inputKeys = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        inputKeys.x = Input.GetAxisRaw("Horizontal");
        inputKeys.y = Input.GetAxisRaw("Vertical");
        inputMouse.x = Input.GetAxis("Mouse X");
        inputMouse.y = Input.GetAxis("Mouse Y");

        for (int i = 0; i < KeyJump.Count; i++)
        {
            if (Input.GetKeyDown(KeyJump[i]))
            {
                // Nothing here sets a flag back to false, so a GetKeyDown seen during Update
                // survives until InputEnd.
                JumpDown = true;
            }
            if (Input.GetKey(KeyJump[i]))
            {
                Jump = true;
            }
            if (Input.GetKeyUp(KeyJump[i]))
            {
                JumpUp = true;
            }
        }

        for (int i = 0; i < KeyShift.Count; i++)
        {
            if (Input.GetKeyDown(KeyShift[i]))
            {
                ShiftDown = true;
            }
            if (Input.GetKey(KeyShift[i]))
            {
                Shift = true;
            }
            if (Input.GetKeyUp(KeyShift[i]))
            {
                ShiftUp = true;
            }
        }

        for (int i = 0; i < KeyReset.Count; i++)
        {
            if (Input.GetKeyDown(KeyReset[i]))
            {
                ResetDown = true;
            }
            if (Input.GetKey(KeyReset[i]))
            {
                Reset = true;
            }
            if (Input.GetKeyUp(KeyReset[i]))
            {
                ResetUp = true;
            }
        }
    }

    public void InputEnd()
    {
        // Once the flags are cleared, a key still held is set again by the next InputRead through
        // GetKey.
        JumpDown = false;
        Jump = false;
        JumpUp = false;

        ShiftDown = false;
        Shift = false;
        ShiftUp = false;

        ResetDown = false;
        Reset = false;
        ResetUp = false;
    }
}
