/*
 * Drives the main menu. Start makes sure "Level" exists, with 1 as the default, and unlocks that
 * many level buttons. A "-mlapi server" command line skips straight to the multiplayer scene.
 * Update shows the medal once "GameCompleted" is set by the last level's win. The public button
 * handlers open or close the level panel and load scenes by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
public class MenuManager : MonoBehaviour
{
    public GameObject[] levelButtons;
    public GameObject levelSelectMenu;
    public GameObject medalla;
    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefs.HasKey("Level"))
        {
            PlayerPrefs.SetInt("Level", 1);
        }
        LevelSelectInteractable();

        if (GetCommandlineArgs().TryGetValue("-mlapi", out string mlapiValue))
        {
            // Values are lowercased by the parser, so "-MLAPI Server" also matches.
            if (mlapiValue == "server")
            {
                SceneManager.LoadScene("Multijugador");
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
       if(PlayerPrefs.GetInt("GameCompleted", 0) == 1)
        {
            medalla.SetActive(true);
        }
    }

    void LevelSelectInteractable()
    {
        // The first Level buttons become interactable, up to five. Level 3 unlocks indices 0, 1
        // and 2. levelButtons needs at least min(Level, 5) entries.
        for (int i = 0; i < PlayerPrefs.GetInt("Level"); i++)
        {
            if (i < 5)
            {
                levelButtons[i].GetComponent<Button>().interactable = true;
            }
        }
    }

    public void UnJugadorButton()
    {
        levelSelectMenu.SetActive(true);
    }

    public void MultijugadorButton()
    {
        SceneManager.LoadScene("Multijugador");
    }

    public void ExitLevelSelectMenu()
    {
        levelSelectMenu.SetActive(false);
    }

    public void StartLevel1()
    {
        SceneManager.LoadScene("Level1");
    }

    public void StartLevel2()
    {
        SceneManager.LoadScene("Level2");
    }

    public void StartLevel3()
    {
        SceneManager.LoadScene("Level3");
    }

    public void StartLevel4()
    {
        SceneManager.LoadScene("Level4");
    }

    public void StartLevel5()
    {
        SceneManager.LoadScene("Level5");
    }




    Dictionary<string, string> GetCommandlineArgs()
    {
        Dictionary<string, string> argDictionary = new Dictionary<string, string>();

        var args = Environment.GetCommandLineArgs();

        for (int i = 0; i < args.Length; ++i)
        {
            var arg = args[i].ToLower();
            if (arg.StartsWith("-"))
            {
                // Same parsing as in ConsoleManager: the following argument is the value unless it
                // starts with a dash. A repeated flag makes Add throw.
                var value = i < args.Length - 1 ? args[i + 1].ToLower() : null;
                value = (value?.StartsWith("-") ?? false) ? null : value;

                argDictionary.Add(arg, value);
            }
        }
        return argDictionary;
    }
}
