/*
 * Trigger that blocks standing up. While a ground-tagged collider stays inside, ableToStand is
 * false, and when one leaves it becomes true. VarInputMove checks this flag before ending a
 * crouch.
 */
using UnityEngine;

public class checkStand : MonoBehaviour
{
    private Controller player;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Controller>();
    }

    private void OnTriggerStay(Collider other) {
    	Debug.Log(other.name);
        if (other.tag == "ground") {
        	player.Move.ableToStand = false;
        }
	    }

    private void OnTriggerExit(Collider other) {
        if (other.tag == "ground") {
        	player.Move.ableToStand = true;
        }
	    }
}
