/*
 * Runs one level. The game is paused when the level loads, and the timer starts counting down once
 * the player presses Start Level. It draws the timer, a star counter and a start, fail or win
 * panel with immediate-mode GUI. PlayerController raises starCount and calls CompleteLevel, which
 * stops the countdown and opens the win panel. If the timer reaches zero first, the fail panel
 * opens instead. Progress is kept in PlayerPrefs: "Level Completed" holds the highest build index
 * reached, and "Level N score" holds the best score for level N.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
    public int currentScore;
    public int highScore;

    public int currentLevel;
    public int unlockedLevel;
    public int maxLevel;

    public GUISkin skin;

    public Color defaultTimerColor;
    public Color warningTimerColor;

    /// <summary>
    /// Seconds left in the level. Only Update lowers it, and only before completion, so after
    /// CompleteLevel it stays fixed and becomes the score.
    /// </summary>
    public float startTime;
    /// <summary>
    /// Timer text with one decimal place; for example, 12.34 seconds shows as "12.3".
    /// </summary>
    string currentTime;

    /// <summary>
    /// PlayerController raises this for each star it touches. Once it equals totalStarCount, the
    /// goal turns on.
    /// </summary>
    public int starCount;
    public int totalStarCount;

    public Color disabledGoalColor;
    public Color enabledGoalColor;

    /// <summary>
    /// Each direct child counts as one star, so stars must sit directly under this object to be
    /// counted.
    /// </summary>
    public GameObject starParrent;
    public GameObject goal;

    public string startScreenText;

    bool showStartScreen;
    bool completed;

    bool showWinScreen;
    bool showFailScreen;

	// Use this for initialization
	void Start () {
        // Time.deltaTime is scaled by timeScale, so while it is 0 the countdown in Update and the
        // physics stay frozen until Start Level sets it to 1.
        Time.timeScale = 0;
        // With no children the total is 0, so the goal turns on in the first Update and can be
        // reached at once.
        totalStarCount = starParrent.transform.childCount;

        goal.GetComponent<MeshRenderer>().material.color = disabledGoalColor;

        showStartScreen = true;

        // A level's build index is its number.
        currentLevel = Application.loadedLevel;
	}
	
	// Update is called once per frame
	void Update () {
        // After CompleteLevel sets completed, the countdown stops, so startTime holds the
        // remaining time that the win panel turns into the score.
        if(!completed)
        {
            startTime -= Time.deltaTime;
            currentTime = string.Format("{0:0.0}", startTime);
            // Clamping to 0 makes the timer show 0.0 rather than a negative value. Setting
            // timeScale to 0 freezes the scene behind the fail panel.
            if (startTime <= 0)
            {

                startTime = 0;
                Time.timeScale = 0;

                showFailScreen = true;
            }
        }
        // PlayerController accepts the goal under this same equality, so the goal colour shows
        // when touching it will count.
        if (starCount == totalStarCount)
        {
            goal.GetComponent<MeshRenderer>().material.color = enabledGoalColor;
        }
	}

    public void CompleteLevel()
    {
        completed = true;
        showWinScreen = true;
    }

    /// <summary>
    /// Does nothing on the last level; the Next Level button is not drawn there anyway.
    /// </summary>
    void LoadNextLevel()
    {
        if (currentLevel < maxLevel)
        {
            currentLevel++;
            // Saving after the increment records the next level as unlocked, and the score is
            // stored under the number of the level just completed.
            SaveGame();
            showStartScreen = true;
            Application.LoadLevel(currentLevel);
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so the first save writes any positive score,
    /// and "Level Completed" only ever grows. Example: finishing level 2 with 7500 points leaves
    /// currentLevel at 3. It then stores 3 if the saved value is lower, and writes 7500 to "Level 2
    /// score" if that beats the stored score.
    /// </summary>
    void SaveGame()
    {
        if (PlayerPrefs.GetInt("Level Completed") < currentLevel)
        {
            PlayerPrefs.SetInt("Level Completed", currentLevel);
        }
        
        if (PlayerPrefs.GetInt("Level " + (currentLevel - 1).ToString() + " score") < currentScore)
        {
            PlayerPrefs.SetInt("Level " + (currentLevel - 1).ToString() + " score", currentScore);
        }

    }

    void OnGUI()
    {
        GUI.skin = skin;
        
        // At 5 seconds or less the timer takes the warning colour. The style belongs to the shared
        // skin, so its colour is set again on every call.
        if (startTime <= 5)
        {
            skin.GetStyle("Timer").normal.textColor = warningTimerColor;
        }
        else
        {
            skin.GetStyle("Timer").normal.textColor = defaultTimerColor;
        }

        GUI.Label(new Rect(25, 25, 100, 100), currentTime, skin.GetStyle("Timer"));

        GUI.Label(new Rect(25, 75, 100, 100), starCount.ToString() + "/" + totalStarCount.ToString(), skin.GetStyle("Stars"));

        if (showStartScreen)
        {
            // The panel is half the screen in each direction and centred. On a 1920 by 1080 screen
            // it sits at (480, 270) and measures 960 by 540. Its buttons sit 60 pixels above its
            // bottom edge, one 20 pixels from the left side and one 170 from the right.
            Rect startScreenPosition = new Rect((Screen.width / 2) - (Screen.width * 0.5f / 2), (Screen.height / 2) - (Screen.height * 0.5f / 2), Screen.width * 0.5f, Screen.height * 0.5f);
            GUI.Box(startScreenPosition, "Level " + Application.loadedLevelName + " Introduction");

            // Only this button ends the pause set in Start, letting the timer and physics run.
            if (GUI.Button(new Rect(startScreenPosition.x + startScreenPosition.width - 170, startScreenPosition.y + startScreenPosition.height - 60, 150, 40), "Start Level"))
            {
                showStartScreen = false;
                Time.timeScale = 1f;
            }
            if (GUI.Button(new Rect(startScreenPosition.x + 20, startScreenPosition.y + startScreenPosition.height - 60, 150, 40), "Main Menu"))
            {
                Application.LoadLevel("MainMenu"); 
            }

            GUI.TextArea(new Rect(startScreenPosition.x + 20, startScreenPosition.y + 40, startScreenPosition.width - 20, startScreenPosition.height - 20), startScreenText, GUI.skin.GetStyle("StartScreenScore"));
        }

        if (showFailScreen)
        {
            Rect failScreenPosition = new Rect((Screen.width / 2) - (Screen.width * 0.5f / 2), (Screen.height / 2) - (Screen.height * 0.5f / 2), Screen.width * 0.5f, Screen.height * 0.5f);
            GUI.Box(failScreenPosition, "Level " + Application.loadedLevelName + " Failed");

            if (GUI.Button(new Rect(failScreenPosition.x + failScreenPosition.width - 170, failScreenPosition.y + failScreenPosition.height - 60, 150, 40), "Try Again"))
            {
                showFailScreen = false;
                // Reloading the current scene restarts the timer, the stars and the start panel
                // from their scene values.
                Application.LoadLevel(Application.loadedLevel);
            }
            if (GUI.Button(new Rect(failScreenPosition.x + 20, failScreenPosition.y + failScreenPosition.height - 60, 150, 40), "Main Menu"))
            {
                Application.LoadLevel("MainMenu");
            }

            GUI.Label(new Rect(failScreenPosition.x + 20, failScreenPosition.y + 40, failScreenPosition.width - 20, 50), "Your time elapsed!", GUI.skin.GetStyle("StartScreenScore"));
            GUI.Label(new Rect(failScreenPosition.x + 20, failScreenPosition.y + 70, failScreenPosition.width - 20, 50), "Stars collected: " + starCount + " of " + totalStarCount, GUI.skin.GetStyle("WinScreenScore"));
            
        }

        if (showWinScreen)
        {
            Rect winScreenPosition = new Rect((Screen.width / 2) - (Screen.width * 0.5f / 2), (Screen.height / 2) - (Screen.height * 0.5f / 2), Screen.width * 0.5f, Screen.height * 0.5f);
            GUI.Box(winScreenPosition, "Level " + Application.loadedLevelName + " Completed");

            // This is recomputed on every GUI call, but startTime no longer changes, so the value
            // is stable: 7.5 seconds left gives 7500.
            currentScore = (int)(1000 * startTime);

            // The && short-circuits, so on the last level the button is neither drawn nor clicked.
            if (currentLevel < maxLevel && GUI.Button(new Rect(winScreenPosition.x + winScreenPosition.width - 170, winScreenPosition.y + winScreenPosition.height - 60, 150, 40), "Next Level"))
            {
                showWinScreen = false;
                LoadNextLevel();
                // currentLevel now names the next level, so this screen draws and stores no more.
                return;
            }
            if (GUI.Button(new Rect(winScreenPosition.x + winScreenPosition.width/2 - 75, winScreenPosition.y + winScreenPosition.height - 60, 150, 40), "Try Again"))
            {
                showFailScreen = false;
                Application.LoadLevel(Application.loadedLevel);
            }
            if (GUI.Button(new Rect(winScreenPosition.x + 20, winScreenPosition.y + winScreenPosition.height - 60, 150, 40), "Main Menu"))
            {
                Application.LoadLevel("MainMenu");
            }

            GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 60, winScreenPosition.width - 20, 50), "Stars collected: " + starCount + " of " + totalStarCount, GUI.skin.GetStyle("WinScreenScore"));
            GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 90, winScreenPosition.width - 20, 50), "Remaining time: " + currentTime, GUI.skin.GetStyle("WinScreenScore"));
            GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 120, winScreenPosition.width - 20, 50), "Score: " + currentScore, GUI.skin.GetStyle("WinScreenScore"));
            // A new score that beats the stored one is stored at once, so Try Again, Main Menu and
            // the last level keep it too.
            if (PlayerPrefs.GetInt("Level " + currentLevel.ToString() + " score") < currentScore)
            {
                PlayerPrefs.SetInt("Level " + currentLevel.ToString() + " score", currentScore);
                GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 150, winScreenPosition.width - 20, 50), "Overal Best Score: " + currentScore, GUI.skin.GetStyle("WinScreenScore"));
            }
            else
            {
                GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 150, winScreenPosition.width - 20, 50), "Overal Best Score: " + PlayerPrefs.GetInt("Level " + currentLevel.ToString() + " score"), GUI.skin.GetStyle("WinScreenScore"));
            }
            // This label appears only on the level whose build index equals maxLevel.
            if(currentLevel == maxLevel)
            {
                GUI.Label(new Rect(winScreenPosition.x + 20, winScreenPosition.y + 180, winScreenPosition.width - 20, 50), "Congratulations! You have beated the last level.", GUI.skin.GetStyle("WinScreenScore"));
            }
        }
    }
}
