/*
 * Shows the saved end message and returns to the first scene on any key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GoToMenu : MonoBehaviour
{
    public Text EndText;

    private void Start()
    {
        // Falls back to a fixed text when no message was saved.
        EndText.text = PlayerPrefs.HasKey("EndText") ? PlayerPrefs.GetString("EndText") : "Game Over!";
    }

    void Update()
    {
        if (Input.anyKey)
        {
            SceneManager.LoadScene(0);
        }
    }
}
