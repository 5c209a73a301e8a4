/*
 * Sets the player's isGrounded flag from trigger contacts on this object. Entering or staying in
 * any collider sets it true, and leaving any one collider sets it false.
 */
using UnityEngine;

public class CheckGround : MonoBehaviour
{
    private Controller controller;
    void Start()
    {
        controller = GameObject.Find("Player").GetComponent<Controller>();
    }

    private void OnTriggerEnter(Collider collision) {
    	controller.States.isGrounded = true;
    }
    private void OnTriggerStay(Collider collision) {
    	controller.States.isGrounded = true;
    }

    private void OnTriggerExit(Collider collision) {
    	controller.States.isGrounded = false;
	    }
}
