/*
 * Runs a single-player level. Each frame it checks the controller's win flag and whether the
 * player left the play area, then shows the win or retry UI. WinGame also keeps the furthest
 * unlocked level in PlayerPrefs. The public methods reload, leave or advance scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControllerSingle : MonoBehaviour
{
    public Player player;
    GameObject camara;

    public GameObject retryUI;
    public GameObject winUI;
   
    // Start is called before the first frame update
    void Start()
    {
        camara = GameObject.FindGameObjectWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        if (player.controller.win)
        {
            WinGame();
        }

        // Losing means falling more than 8 units below the camera or leaving the band from x = -13
        // to 13.
        if (player.transform.position.y < camara.transform.position.y - 8 || player.transform.position.x > 13 || player.transform.position.x < -13)
        {
            LoseGame();
        }
    }

    void WinGame()
    {
        player.controller.m_Rigidbody2D.Sleep();
        player.transform.position = new Vector2(0, 61.5f);
        winUI.SetActive(true);
        // "Level" only grows. Winning build index 2 stores 3, which MenuManager reads to unlock
        // buttons. It runs every frame while win stays true.
        if (PlayerPrefs.GetInt("Level") < SceneManager.GetActiveScene().buildIndex+1)
        {
            PlayerPrefs.SetInt("Level", SceneManager.GetActiveScene().buildIndex + 1);
        }
        if (SceneManager.GetActiveScene().buildIndex == 5)
            PlayerPrefs.SetInt("GameCompleted", 1);

    }

    void LoseGame()
    {
        retryUI.SetActive(true);
    }

    public void Retry()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void SiguienteNivel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
    }
}
