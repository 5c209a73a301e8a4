/*
 * Drives the main menu: on the very first launch it writes default settings, then loads
 * sensitivity and volume into the sliders and hooks up the buttons. Update polls both sliders
 * every frame and saves any change to PlayerPrefs at once, which is where the play scene reads
 * them. Volume changes are also applied to the menu's own sounds through ChangeVolume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class StatsMenu : MonoBehaviour
{
    [SerializeField] private Button go;
    [SerializeField] private Button settings;
    [SerializeField] private Button exit;
    [SerializeField] private Button resetProgress;

    [SerializeField] private GameObject settingsP;

    [SerializeField] private Slider sensS;
    [SerializeField] private Slider volumeS;

    [SerializeField] private AudioSource[] sounds; // 0 - theme; 1 - wind; 2 - sfx
    /// <summary>
    /// Base level for each source in sounds, by the same index; ChangeVolume multiplies it by the
    /// master volume, so a base of 0.8 at volume 0.5 plays at 0.4.
    /// </summary>
    [SerializeField] private float[] _volumes;

    private float sens;
    private float volume;

    void Start()
    {
        // ResetProgress clears this key along with all others via DeleteAll, so the launch after a
        // manual reset runs this branch again.
        if (!PlayerPrefs.HasKey("first"))
        {
            ResetProgress();
            PlayerPrefs.SetInt("first", 1);
            PlayerPrefs.Save();
        }

        sens = PlayerPrefs.GetFloat("sens");
        sensS.value = sens;

        volume = PlayerPrefs.GetFloat("volume");
        volumeS.value = volume;
        ChangeVolume();

        go.onClick.AddListener(Go);
        settings.onClick.AddListener(Settings);
        exit.onClick.AddListener(Exit);
        resetProgress.onClick.AddListener(ResetProgress);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) { Go(); }
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            if (settingsP.activeInHierarchy) { settingsP.SetActive(false); }
            else { Exit(); }
        }

        // The != test works because sens is copied straight from the slider, so the two differ
        // only after the slider moves.
        if (sens != sensS.value)
        {
            sens = sensS.value;
            PlayerPrefs.SetFloat("sens", sens);
            PlayerPrefs.Save();
        }
        if (volume != volumeS.value)
        {
            volume = volumeS.value;
            PlayerPrefs.SetFloat("volume", volume);
            PlayerPrefs.Save();
            ChangeVolume();
        }
    }

    private void ChangeVolume()
    {
        sounds[0].volume = volume * _volumes[0];
        sounds[1].volume = volume * _volumes[1];
        sounds[2].volume = volume * _volumes[2];
    }

    private void Go()
    {
        sounds[2].Play();
        SceneManager.LoadScene(1);
    }

    private void Settings()
    {
        settingsP.SetActive(!(settingsP.activeInHierarchy));
        sounds[2].Play();
    }

    private void Exit()
    {
        sounds[2].Play();
        Application.Quit();
    }

    private void ResetProgress()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("sens", 0.5f);
        PlayerPrefs.SetFloat("volume", 0.5f);
        PlayerPrefs.Save();

        volume = 0.5f;
        volumeS.value = 0.5f;

        sens = 0.5f;
        sensS.value = 0.5f;

        ChangeVolume();

        sounds[2].Play();
    }
}
