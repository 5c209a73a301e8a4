/*
 * Runs one play session: on start it thins each item group under ItemsContainer to a random
 * subset, loads sensitivity and volume from PlayerPrefs and wires the panel buttons. Each frame,
 * gameState decides what Escape does, and holding Tab keeps the quest panel open. Pause, End and
 * Finish all free the cursor, pause the sources in soundsPausable and stop the animator. Resume
 * undoes those steps, while Exit and ReGo leave by loading a scene by build index. uiDepthLayer
 * tracks how many overlays are stacked, so Settings can toggle the settings panel over the pause
 * or end panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Start needs a GameObject named ItemsContainer with Roots, Mushrooms, Bushes, Oils and Flints
/// children; otherwise Containers throws on a null lookup.
/// </summary>
public class StatsMain : MonoBehaviour
{
    /// <summary>
    /// Read only by Update to choose what the keys do, and changed only by Pause, Resume, End and
    /// Finish. The finished state has no case in Update, so after a win Escape does nothing.
    /// </summary>
    public GameStates gameState;

    private GameObject player;

    /// <summary>
    /// Loaded in Start. GetFloat yields 0 for a key never written, which StatsMenu avoids by
    /// storing 0.5 defaults on first launch.
    /// </summary>
    public float sens;
    public float volume;

    /// <summary>
    /// 0 while playing, 1 with the pause or end panel up, 2 while settings is open over that panel.
    /// </summary>
    [SerializeField] private int uiDepthLayer;

    [SerializeField] public float runSDelay = 0.1f;

    [SerializeField] public Animator anim;
    [SerializeField] public AudioSource uiSound;
    [SerializeField] public AudioSource[] soundsPausable; // pause them
    private float[] volumes;

    [SerializeField] private GameObject pauseP;
    [SerializeField] private GameObject settingsP;
    [SerializeField] private GameObject endP;
    [SerializeField] private GameObject winP;

    [SerializeField] private Button resumeB;
    [SerializeField] private Button settingsB;
    [SerializeField] private Button exit1B;
    [SerializeField] private Button regoB;
    [SerializeField] private Button exit2B;

    [SerializeField] private Slider sensS;
    [SerializeField] private Slider volumeS;

    public GameObject questP;

    /// <summary>
    /// Each count is how many children of that group stay visible. After Containers runs, each list
    /// holds only the children that were not picked, because every pick is removed from it.
    /// </summary>
    public List<GameObject> roots = new List<GameObject>();
    public int rootsCount = 10;

    public List<GameObject> mushrooms = new List<GameObject>();
    public int mushroomsCount = 20;

    public List<GameObject> bushes = new List<GameObject>();
    public int bushesCount = 10;

    public List<GameObject> oils = new List<GameObject>();
    public int oilCount = 5;

    public List<GameObject> flints = new List<GameObject>();
    public int flintCount = 3;

    /// <summary>
    /// Repeats one pattern per group: hide every child and collect it, pick distinct children at
    /// random and re-enable them, then destroy every child still inactive.
    /// </summary>
    private void Containers()
    {
        var rnd = new System.Random();

        int i;

        var roots_container = GameObject.Find("ItemsContainer").transform.Find("Roots").gameObject;
        for (i = 0; i < roots_container.transform.childCount; i++) {
            roots_container.transform.GetChild(i).gameObject.SetActive(false);
            roots.Add(roots_container.transform.GetChild(i).gameObject);
        }
        i = 0;
        // Clamping means the list can never empty before the loop ends, since each pass removes
        // one entry; with a count of 10 and only 6 children, all 6 stay.
        rootsCount = Mathf.Clamp(rootsCount, 0, roots.Count);
        while(i < rootsCount) {
            // Next(n) returns 0 to n-1 and the list shrinks after each pick; with 12 roots and a
            // count of 10, the picks come from 12, then 11, down to 3 entries.
            var item = rnd.Next(roots.Count);
            roots[item].SetActive(true);
            roots.RemoveAt(item);
            i++;
        }
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // unchanged throughout this loop.
        for (i = 0; i < roots_container.transform.childCount; i++) {
            if (roots_container.transform.GetChild(i).gameObject.activeSelf == false) {
                Destroy(roots_container.transform.GetChild(i).gameObject);
            }
        }

        var mushrooms_container = GameObject.Find("ItemsContainer").transform.Find("Mushrooms").gameObject;
        for (i = 0; i < mushrooms_container.transform.childCount; i++) {
            mushrooms_container.transform.GetChild(i).gameObject.SetActive(false);
            mushrooms.Add(mushrooms_container.transform.GetChild(i).gameObject);
        }
        i = 0;
        mushroomsCount = Mathf.Clamp(mushroomsCount, 0, mushrooms.Count);
        while (i < mushroomsCount) {
            var item = rnd.Next(mushrooms.Count);
            mushrooms[item].SetActive(true);
            mushrooms.RemoveAt(item);
            i++;
        }
        for (i = 0; i < mushrooms_container.transform.childCount; i++) {
            if (mushrooms_container.transform.GetChild(i).gameObject.activeSelf == false) {
                Destroy(mushrooms_container.transform.GetChild(i).gameObject);
            }
        }

        var bushes_container = GameObject.Find("ItemsContainer").transform.Find("Bushes").gameObject;
        for (i = 0; i < bushes_container.transform.childCount; i++) {
            bushes_container.transform.GetChild(i).gameObject.SetActive(false);
            bushes.Add(bushes_container.transform.GetChild(i).gameObject);
        }
        i = 0;
        bushesCount = Mathf.Clamp(bushesCount, 0, bushes.Count);
        while (i < bushesCount) {
            var item = rnd.Next(bushes.Count);
            bushes[item].SetActive(true);
            bushes.RemoveAt(item);
            i++;
        }
        for (i = 0; i < bushes_container.transform.childCount; i++) {
            if (bushes_container.transform.GetChild(i).gameObject.activeSelf == false) {
                Destroy(bushes_container.transform.GetChild(i).gameObject);
            }
        }

        var oils_container = GameObject.Find("ItemsContainer").transform.Find("Oils").gameObject;
        for (i = 0; i < oils_container.transform.childCount; i++) {
            oils_container.transform.GetChild(i).gameObject.SetActive(false);
            oils.Add(oils_container.transform.GetChild(i).gameObject);
        }
        i = 0;
        oilCount = Mathf.Clamp(oilCount, 0, oils.Count);
        while (i < oilCount) {
            var item = rnd.Next(oils.Count);
            oils[item].SetActive(true);
            oils.RemoveAt(item);
            i++;
        }
        for (i = 0; i < oils_container.transform.childCount; i++) {
            if (oils_container.transform.GetChild(i).gameObject.activeSelf == false) {
                Destroy(oils_container.transform.GetChild(i).gameObject);
            }
        }

        var flints_container = GameObject.Find("ItemsContainer").transform.Find("Flints").gameObject;
        for (i = 0; i < flints_container.transform.childCount; i++) {
            flints_container.transform.GetChild(i).gameObject.SetActive(false);
            flints.Add(flints_container.transform.GetChild(i).gameObject);
        }
        i = 0;
        flintCount = Mathf.Clamp(flintCount, 0, flints.Count);
        while (i < flintCount) {
            var item = rnd.Next(flints.Count);
            flints[item].SetActive(true);
            flints.RemoveAt(item);
            i++;
        }
        for (i = 0; i < flints_container.transform.childCount; i++) {
            if (flints_container.transform.GetChild(i).gameObject.activeSelf == false) {
                Destroy(flints_container.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Needs volumes to have at least soundsPausable.Length slots, which Start allocates just
    /// before the call.
    /// </summary>
    private void GetVolumes()
    {
        for (int i = 0; i < soundsPausable.Length; i++)
        {
            volumes[i] = soundsPausable[i].volume;
        }
    }

    void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        Containers();

        volumes = new float[soundsPausable.Length];
        GetVolumes();

        sens = PlayerPrefs.GetFloat("sens");
        sensS.value = sens;

        volume = PlayerPrefs.GetFloat("volume");
        volumeS.value = volume;
        AudioListener.volume = volume;

        player = GameObject.Find("Player");

        resumeB.onClick.AddListener(Resume);
        settingsB.onClick.AddListener(Settings);
        exit1B.onClick.AddListener(Exit);
        exit2B.onClick.AddListener(Exit);
        regoB.onClick.AddListener(ReGo);
    }

    void Update()
    {
        switch (gameState)
        {
            // Tab shows the quest panel only while held: key down frees the cursor and shows it,
            // key up locks the cursor and hides it.
            case (GameStates.playing):
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Pause();
                }
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
                    questP.SetActive(true);
                }
                if (Input.GetKeyUp(KeyCode.Tab))
                {
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;
                    questP.SetActive(false);
                }
                break;
            case (GameStates.paused):
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Resume();
                }
                break;
            case (GameStates.ended):
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Exit();
                }
                break;
        }
    }

    /// <summary>
    /// Sets depth 1 so a following Settings click moves to 2. The quest panel is hidden in case Tab
    /// was held when Escape was pressed.
    /// </summary>
    private void Pause()
    {
        gameState = GameStates.paused;

        uiDepthLayer = 1;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        pauseP.SetActive(true);
        questP.SetActive(false);

        uiSound.Play();

        for (int i = 0; i < soundsPausable.Length; i++)
        {
            soundsPausable[i].Pause();
        }

        anim.speed = 0f;
    }

    /// <summary>
    /// Closes both the pause and the settings panel and returns depth to 0, so resuming while
    /// settings is open leaves no overlay behind.
    /// </summary>
    public void Resume()
    {
        gameState = GameStates.playing;

        uiDepthLayer = 0;

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        pauseP.SetActive(false);
        settingsP.SetActive(false);

        uiSound.Play();

        for (int i = 0; i < soundsPausable.Length; i++)
        {
            soundsPausable[i].UnPause();
        }

        anim.speed = 1f;
    }

    /// <summary>
    /// Only swaps depth between 1 and 2; at depth 0 it stays 0. The panel flips from its current
    /// active state, so two clicks bring it back to where it was.
    /// </summary>
    private void Settings() // both in pause and end
    {
        switch(uiDepthLayer)
        {
            case 1:
                uiDepthLayer = 2;
                break;
            case 2:
                uiDepthLayer = 1;
                break;
        }

        settingsP.SetActive(!(settingsP.activeInHierarchy));

        uiSound.Play();
    }

    private void Exit()
    {
        uiSound.Play();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Setting state to ended makes Escape in Update call Exit.
    /// </summary>
    public void End()
    {
        gameState = GameStates.ended;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        uiDepthLayer = 1;

        endP.SetActive(true);

        uiSound.Play();

        for (int i = 0; i < soundsPausable.Length; i++)
        {
            soundsPausable[i].Pause();
        }

        anim.speed = 0f;
    }

    /// <summary>
    /// Same steps as End plus the win panel, but with state finished, for which Update handles no
    /// key.
    /// </summary>
    public void Finish()
    {
        gameState = GameStates.finished;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        uiDepthLayer = 1;

        endP.SetActive(true);

        uiSound.Play();

        for (int i = 0; i < soundsPausable.Length; i++)
        {
            soundsPausable[i].Pause();
        }

        anim.speed = 0f;

        winP.SetActive(true);
    }

    /// <summary>
    /// Loads build index 1, the same index StatsMenu's start action loads.
    /// </summary>
    public void ReGo()
    {
        uiSound.Play();
        SceneManager.LoadScene(1);
    }
}
