/*
 * Runs the main menu. The difficulty button swaps the main buttons for three difficulty buttons.
 * Each choice writes TotalTime and Timescale to PlayerPrefs, where GameManager reads them when the
 * play scene starts, and then swaps the buttons back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Button PlayTxt;
    public Button DifficultyTxt;
    public Button QuitTxt;
    public Button EasyTxt;
    public Button MediumTxt;
    public Button HardTxt;

    public float EasyDifficultyTotalTime = 60;
    public float MediumDifficultyTotalTime = 45;
    public float HardDifficultyTotalTime = 30;

    // Start is called before the first frame update
    void Start()
    {
        EasyTxt.gameObject.SetActive(false);
        MediumTxt.gameObject.SetActive(false);
        HardTxt.gameObject.SetActive(false);

        // Seeds the medium settings on first run, so both keys exist once the menu has run.
        if (!PlayerPrefs.HasKey("TotalTime"))
        {
            PlayerPrefs.SetFloat("TotalTime", MediumDifficultyTotalTime);
        }
        if (!PlayerPrefs.HasKey("Timescale"))
        {
            PlayerPrefs.SetFloat("Timescale", 1f);
        }

    }

    public void PlayPress()
    {
        SceneManager.LoadScene(1);
    }

    public void QuitPress()
    {
        Application.Quit();
    }

    public void DifficultyPress()
    {
        PlayTxt.gameObject.SetActive(false);
        DifficultyTxt.gameObject.SetActive(false);
        QuitTxt.gameObject.SetActive(false);

        EasyTxt.gameObject.SetActive(true);
        MediumTxt.gameObject.SetActive(true);
        HardTxt.gameObject.SetActive(true);
    }

    public void BackPress()
    {
        Menu();
    }

    /// <summary>
    /// The countdown runs in scaled time, so Easy lasts 60 / 0.75 = 80 real seconds.
    /// </summary>
    public void DifficultyEasy()
    {
        PlayerPrefs.SetFloat("TotalTime",EasyDifficultyTotalTime);
        PlayerPrefs.SetFloat("Timescale",0.75f);
        Menu();
    }

    public void DifficultyMedium()
    {
        PlayerPrefs.SetFloat("TotalTime", MediumDifficultyTotalTime);
        PlayerPrefs.SetFloat("Timescale", 1f);
        Menu();
    }

    /// <summary>
    /// Hard lasts 30 / 1.5 = 20 real seconds, and all scaled motion runs 1.5 times faster.
    /// </summary>
    public void DifficultyHard()
    {
        PlayerPrefs.SetFloat("TotalTime", HardDifficultyTotalTime);
        PlayerPrefs.SetFloat("Timescale", 1.5f);
        Menu();
    }

    /// <summary>
    /// Restores the main button set; Back and every difficulty choice use it.
    /// </summary>
    void Menu()
    {
        PlayTxt.gameObject.SetActive(true);
        DifficultyTxt.gameObject.SetActive(true);
        QuitTxt.gameObject.SetActive(true);

        EasyTxt.gameObject.SetActive(false);
        MediumTxt.gameObject.SetActive(false);
        HardTxt.gameObject.SetActive(false);
    }
}
