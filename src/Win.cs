/*
 * Plays the UI sound and finishes the game through StatsMain when a Player-tagged collider enters
 * this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Win : MonoBehaviour
{
    private StatsMain stats;

    private void Start()
    {
        stats = GameObject.Find("Stats").GetComponent<StatsMain>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            stats.uiSound.Play();
            stats.Finish();
        }
    }
}
