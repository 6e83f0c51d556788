/*
 * Shows the end screen: draws the graph from the step data, sets the win or loss text and window
 * sprite, and plays the matching sound once per game. Restart resets the time scale and reloads
 * the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    [SerializeField]
    private Step stepButton;
    [SerializeField]
    private Graph graphContainer;
    [SerializeField]
    private Text gameOverText;
    [SerializeField]
    private Image window;
    [SerializeField]
    private Sprite windowWin;
    [SerializeField]
    private Sprite windowLoss;
    [SerializeField]
    private AudioClip winAudio;
    [SerializeField]
    private AudioClip loseAudio;
    [SerializeField]
    private AudioSource audioData;

    private bool gameOver;

    private void Start()
    {
        gameOver = false;
    }

    public void GameOvering(bool win)
    {
        graphContainer.ShowGraph(stepButton.GetGraphPoints());
        if (win)
        {
            gameOverText.text = "Победа";
            window.sprite = windowWin;
            audioData.clip = winAudio;
            // Repeat calls refresh the display but do not replay the sound, because the flag stays
            // set until Restart.
            if (!gameOver)
            {
                audioData.Play();
                gameOver = true;
            }
        }
        else
        {
            gameOverText.text = "Поражение";
            window.sprite = windowLoss;
            audioData.clip = loseAudio;
            if (!gameOver)
            {
                audioData.Play();
                gameOver = true;
            }
        }
    }

    public void Restart()
    {
        // Time.timeScale is not reset by loading a scene, so it is set back to 1 first.
        Time.timeScale = 1;
        gameOver = false;
        gameObject.SetActive(false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
