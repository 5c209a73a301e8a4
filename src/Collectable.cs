/*
 * A pickup the player gathers through Interaction. Collect hides it and starts a regrowth timer,
 * Update counts the timer down while playing, and Regrowth restores the pickup when the timer
 * reaches zero. Start gives roots a random value from 1 to 3. A collected cherry keeps its trigger
 * active, so Interaction can later call Harvest, which plays the harvest clip and destroys the
 * main and collectable objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[SelectionBase]
public class Collectable : MonoBehaviour
{
    private static System.Random rnd = new System.Random();
    private StatsMain Stats;
    public Items item;

    public bool isCollectable = true;
    public bool isRope;
    public bool isCollected;
    public GameObject trigger;
    public GameObject collectable;
    public GameObject main;
    
    [SerializeField] private int _value;
    [HideInInspector] public int value;
    public float _regrowthTime;
    private float regrowthTime;

    public AudioClip bushHarvest;
    private AudioSource sound;
    private float volume;

    void Start()
    {
        Stats = GameObject.Find("Stats").GetComponent<StatsMain>();
        if(item == Items.root)
        {
            // Next(3) returns 0 to 2, so a root is worth 1 to 3. This runs before value copies
            // _value.
            _value = rnd.Next(3) + 1;
        }
        value = _value;
        if (gameObject.transform.Find("sound"))
        {
            sound = gameObject.transform.Find("sound").GetComponent<AudioSource>();
            volume = sound.volume;
            // The clip's own volume is scaled by the saved volume preference, so 0.5 with a
            // preference of 0.6 plays at 0.3.
            sound.volume = volume * PlayerPrefs.GetFloat("volume");
        }
    }

    void Update()
    {
        if (Stats.gameState == GameStates.playing)
        {
            // The clamp lets the timer settle at exactly 0f, which the equality check below relies
            // on.
            regrowthTime = Mathf.Clamp(regrowthTime - Time.deltaTime, 0f, _regrowthTime);
            if (regrowthTime == 0f && (!isCollectable))
            {
                Regrowth();
            }
        }
    }

    public void Collect()
    {
        isCollectable = false;
        isCollected = true;
        regrowthTime = _regrowthTime;

        // A collected cherry drops its value to 1 and keeps its trigger. The next F press on it is
        // then treated by Interaction as a harvest worth that 1 stick.
        if (item == Items.cherry)
        {
            value = 1;
        }
        else
        {
            trigger.SetActive(false);
        }
        // Destroying the parent of a flint pickup removes it entirely, so it never reaches
        // Regrowth.
        if (item == Items.flint)
        {
            Destroy(transform.parent.gameObject);
        }
        if (collectable != null)
        {
            collectable.SetActive(false);
        }

        sound.Play();
    }

    public void Harvest()
    {
        trigger.SetActive(false);
        sound.Stop();
        sound.clip = bushHarvest;
        sound.Play();

        Destroy(main);
        Destroy(collectable);
    } 

    private void Regrowth()
    {
        isCollectable = true;
        if (item == Items.cherry)
        {
            value = _value;
        }
        trigger.SetActive(true);
        if (collectable != null)
        {
            collectable.SetActive(true);
        }
    }
}
