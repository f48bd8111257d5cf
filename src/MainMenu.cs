/*
 * Draws the main menu and picks scenes from the saved "Level Completed" value. Continue loads that
 * build index, New Game resets it to 1 and loads build index 1, and each level button appears once
 * enough levels are unlocked.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public GUISkin skin;

    void OnGUI()
    {
        GUI.skin = skin;

        GUI.Label(new Rect(10, 10, 400, 100), "The Game");

        // The progress check comes first, so with no progress saved the button is not drawn at
        // all.
        if(PlayerPrefs.GetInt("Level Completed") > 1 && GUI.Button(new Rect(10, 100, 100, 45), "Continue")) {
            Application.LoadLevel(PlayerPrefs.GetInt("Level Completed"));
        }

        if (GUI.Button(new Rect(10, 155, 100, 45), "New Game"))
        {
            PlayerPrefs.SetInt("Level Completed", 1);
            Application.LoadLevel(1);
        }
        if (GUI.Button(new Rect(10, 210, 100, 45), "Exit Game"))
        {
            Application.Quit();
        }

        if (PlayerPrefs.GetInt("Level Completed") > 1 && GUI.Button(new Rect(120, 100, 100, 45), "Level 1"))
        {
            Application.LoadLevel("001");
        }

        if (PlayerPrefs.GetInt("Level Completed") > 2 && GUI.Button(new Rect(120, 155, 100, 45), "Level 2"))
        {
            Application.LoadLevel("002");
        }

        if (PlayerPrefs.GetInt("Level Completed") >= 3 && GUI.Button(new Rect(120, 210, 100, 45), "Level 3"))
        {
            Application.LoadLevel("003");
        }
    }
}
