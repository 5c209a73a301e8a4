/*
 * Marks the player to die on its next grounded landing when a Player-tagged collider enters this
 * trigger.
 */
using UnityEngine;

public class DeadMark : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            other.GetComponent<Player>().dieOnLand = true;
        }
    }
}
