/*
 * Holds the round state for the play scene: a countdown read from PlayerPrefs, and a noise meter
 * shown as an Image fill. Other scripts reach it through the static Instance set in Start. The
 * timer, the noise meter and outside callers all end the round through GameOver, which stores a
 * message under EndText and loads scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    
    public float MaxSound = 10;
    
    public Image SoundMeterVaue;
    public Text TimeDisplay;
    public bool IsTiming = true;
    
    private float _noiseMeter;
    private float _timeTillMorning;
    
    private AudioSource _creepyMusic;

    public Carpet Carpet;
    
    
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Only the component is destroyed, and the rest of Start still runs for it.
            Destroy(this);
            Debug.LogWarning("Multiple instances found of GameManager.");
        }
        _creepyMusic = GetComponent<AudioSource>();
        SoundMeterVaue.fillAmount = _noiseMeter;

        // Both keys are written by the menu; GetFloat returns 0 for a key that is missing.
        Time.timeScale = PlayerPrefs.GetFloat("Timescale");
        
        _timeTillMorning = PlayerPrefs.GetFloat("TotalTime");
        TimeDisplay.text = _timeTillMorning.ToString();
    }

    void Update()
    {
        if(IsTiming)
            RemoveLength(Time.deltaTime);
    }

    public void RemoveLength(float amount)
    {
        _timeTillMorning = _timeTillMorning - amount;
        TimeDisplay.text = _timeTillMorning.ToString("Time left: 0:00");

        if (_timeTillMorning <= 0)
        {
            GameOver("Rise and shine!");
        }
    }

    public void AddNoiseToMeter(float amount)
    {
        _noiseMeter += amount;
        // The fill is the ratio to MaxSound: 4 of 10 shows 0.4, and reaching 10 ends the round.
        SoundMeterVaue.fillAmount = _noiseMeter / MaxSound;

        if (_noiseMeter >= MaxSound)
        {
            GameOver("Too much noise!");
        }
    }

    public void GameOver(string endText)
    {
        PlayerPrefs.SetString("EndText", endText);
        SceneManager.LoadScene(2);
    }

    public void PlayCreepyMusic()
    {
        _creepyMusic.Play();
    }
}
