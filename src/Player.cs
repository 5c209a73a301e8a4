/*
 * Holds the player's survival stats and inventory and ends the game through StatsMain when the
 * player dies. While playing, Update drains warm and hunger by one per second and kills the player
 * when either reaches 0, or when dieOnLand is set and the player is grounded. It also links the
 * walk animation speed and the first pausable sound's volume to grounded movement. FixedUpdate
 * writes the counters to the UI text, and Interaction changes the inventory and torch fields
 * directly.
 */
using UnityEngine;
using TMPro;

[SelectionBase]
public class Player : MonoBehaviour
{
    [HideInInspector] public StatsMain Stats;
    [HideInInspector] public Controller Controller;

    public float warm = 100f;
    public float hunger = 100f;

    public bool hasRope;
    public bool inRope;
    public bool dieOnLand;

    public bool torchOn;
    public float torch;
    public int root;
    public int stick;
    public int flint;

    public TMP_Text stickT;
    public TMP_Text rootT;
    public TMP_Text flintT;
    public TMP_Text ropeT;
    public TMP_Text warmT;
    public TMP_Text hungerT;

    void Start()
    {
        Stats = GameObject.Find("Stats").GetComponent<StatsMain>();
        Controller = GetComponent<Controller>();
    }

    void Update()
    {
        switch (Stats.gameState)
        {
            case GameStates.playing:
                Vector3 velocity = new Vector3(Controller.rb.velocity.x, 0f, Controller.rb.velocity.z);
                // Step animation and sound run only when the player is grounded, moves
                // horizontally faster than half of runSDelay, and presses a movement key.
                // Otherwise both are paused by setting speed and volume to 0.
                if (Controller.States.isGrounded && velocity.magnitude > 0.5f * Stats.runSDelay)
                {
                    if(Controller.Inputs.inputKeys.x != 0f || Controller.Inputs.inputKeys.y != 0f)
                    {
                        Stats.anim.speed = 1f;
                        Stats.soundsPausable[0].volume = Stats.volume;
                    }
                    else
                    {
                        Stats.anim.speed = 0f;
                        Stats.soundsPausable[0].volume = 0f;
                    }
                }
                else
                {
                    Stats.anim.speed = 0f;
                    Stats.soundsPausable[0].volume = 0f;
                }
                break;
            case GameStates.paused:
                break;
            case GameStates.ended:
                break;
        }

        if (Stats.gameState == GameStates.playing)
        {
            // Both stats fall by 1 per second of play, so warm starting at 100 reaches 0 after 100
            // seconds unless something raises it.
            warm = Mathf.Clamp(warm - Time.deltaTime, 0f, 100f);
            hunger = Mathf.Clamp(hunger - Time.deltaTime, 0f, 100f);

            // The dieOnLand flag from DeadMark kills the player only once they are grounded, so a
            // fall through the mark ends at the landing.
            if ((dieOnLand && Controller.States.isGrounded) || warm <= 0f || hunger <= 0f)
            {
                Die();
            }
        }
    }

    void FixedUpdate()
    {
        stickT.text = string.Format("Stick x{0}", stick);
        rootT.text = string.Format("Root x{0}", root);
        flintT.text = string.Format("Flint x{0}", flint);
        ropeT.text = string.Format("Rope x{0}", hasRope ? 1 : 0);
        // The cast truncates, so 42.9 is shown as 42.
        warmT.text = string.Format("Warm x{0}", (int)warm);
        hungerT.text = string.Format("Hunger x{0}", (int)hunger);
    }

    public void Die()
    {
        Stats.End();
    }

    void OnCollisionEnter(Collision collision)
    {
        // Touching a spike kills the player only if dieOnLand is already set.
        if (collision.transform.tag == "Spike")
        {
            if (dieOnLand)
            {
                Die();
            }
        }
    }
}
