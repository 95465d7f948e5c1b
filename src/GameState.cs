/*
 * Runs the level state and the main menu buttons from one component that Bowl and Star fetch from
 * the main camera. Start restores time, sets up mobile buttons and level hint text, and starts
 * music; Bowl calls SetState with "Won" or "Lost", which pauses time and sets ShouldFlash. Update
 * then raises the flash image's alpha by 0.05 per frame and, once it reaches 1, reloads or
 * advances the level; while playing it fades the image back out. Progress and star counts persist
 * through the PlayerPrefs keys CurrentLevel, MaxLevel and LevelNStars.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameState : MonoBehaviour {

    private Scene   SC;
    /// <summary>
    /// Update compares this against the exact strings "Playing", "Won" and "Lost".
    /// </summary>
    public string   CurrentState;

    public Image    FlashImage;

    public  GameObject MovementButtons;
    public  GameObject PauseMenu;

    private bool    ShouldFlash;

    /// <summary>
    /// Stars picked in this level; also the number of the next Star UI object AddStar reveals.
    /// </summary>
    private int     Stars;

    // Use this for initialization
    void Start ()
    {
        // Init state to be playing and time to be playing
        CurrentState    = "Playing";
        // Time.timeScale carries over scene loads, and a lost or won level pauses time before
        // reloading, so it is set back to 1 here.
        PlayTime();

        SC              = SceneManager.GetActiveScene();

        if (SC.name == "MainMenu")
        {
            // Set on each main menu visit, so NextLevel wraps to Level0 after Level9.
            PlayerPrefs.SetInt("MaxLevel", 9);
        }
        else
        {
            // Kept hidden until a flash begins; Update activates it again.
            FlashImage.gameObject.SetActive(false);

            // Disable some stuff for other platforms:
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // Show mobile controls
                MovementButtons.SetActive(true);

                // Disable Movement axiss
                if (SC.name != "Level0")
                {
                    // One copied colour with alpha 0.25 goes to all four buttons, so they all take
                    // Right's RGB as well as the dimmed alpha.
                    var Color = GameObject.Find("Right").GetComponent<Image>().color;
                    Color.a = 0.25f;
                    GameObject.Find("Right").GetComponent<Image>().color = Color;
                    GameObject.Find("Left").GetComponent<Image>().color = Color;
                    GameObject.Find("Top").GetComponent<Image>().color = Color;
                    GameObject.Find("Bottom").GetComponent<Image>().color = Color;
                }
            }
        }

        LevelSpecificChange();
        Stars = 0;
        StartCoroutine(PlayMusic());
    }
	
	// Update is called once per frame
	void    Update ()
	{
	    if (SC.name == "MainMenu")
	    {
	        
	    }
        else
        {
            // Color is a struct copy; changes only apply once assigned back to FlashImage.
            var Color = FlashImage.color;
            if (ShouldFlash)
            {
                FlashImage.gameObject.SetActive(true);
                // Update still runs while timeScale is 0, so from alpha 0 the image reaches 1
                // after 20 frames.
                Color.a += 0.05f;
                FlashImage.color = Color;
                // Reload and advance happen only here, after the flash fully covers the screen; a
                // flash in the Playing state just rises and then fades out.
                if (Color.a >= 1.0f)
                {
                    ShouldFlash = false;
                    if(CurrentState == "Lost")
                        ReloadLevel();
                    else if (CurrentState == "Won")
                        NextLevel();
                }
            }
            else
            {
                if (CurrentState == "Playing")
                {
                    // Fades 0.05 per frame back to 0 only while Playing.
                    if(!ShouldFlash && Color.a > 0.0f)
                    {
                        Color.a -= 0.05f;
                        FlashImage.color = Color;
                    }
                }
            }
        }
       
    }


    public void SetState(string st) // Sets the state of the game to either "Won" or "Lost"
    {
        // Any other string is stored but starts nothing.
        CurrentState        = st;
        if(st == "Lost")
            Lost();
        else if (st == "Won")
            Won();
    }

    private void Lost()
    {
        PauseTime();
        ShouldFlash = true;
    }

    private void Won()
    {
        // Scaled time runs one more second, letting the win platform lift the ball before the
        // pause and flash.
        StartCoroutine(PauseAndFlash(1.0f));
    }

    private void ReloadLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void NextLevel()
    {
        var NextLevel = PlayerPrefs.GetInt("CurrentLevel") + 1;
        var currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        // Advance on levels, but if player clicked a level from the menu:
        int SCLevel;
        // Takes the number from the scene name, e.g. Level3 gives 3; a name that fails to parse
        // leaves SCLevel at 0.
        int.TryParse(SC.name.Replace("Level",string.Empty),out SCLevel);
        // A level chosen from the menu makes the scene number win, e.g. stored 2 while in Level5
        // gives next level 6.
        if (currentLevel != SCLevel)
        {
            NextLevel = SCLevel + 1;
        }


        // With MaxLevel 9, finishing Level9 gives 10, which wraps to 0. A MaxLevel never written
        // reads as 0 and sends every win to Level0.
        if (NextLevel > PlayerPrefs.GetInt("MaxLevel"))
            NextLevel = 0; // First level
        PlayerPrefs.SetInt("CurrentLevel", NextLevel);

        // Save current stars for current level
        PlayerPrefs.SetInt("Level" + SCLevel + "Stars", Stars);

        // Load next level
        var NextLevelString = "Level" + NextLevel;
        Application.LoadLevel(NextLevelString);
    }

    // Pause and Play the game:
    private void PauseTime()
    {
        // At scale 0, FixedUpdate stops, so all physics-driven movement halts.
        Time.timeScale = 0f;
    }

    private void PlayTime()
    {
        Time.timeScale = 1f;
    }

    // Flashes screen t seconds later when player has won
    private IEnumerator PauseAndFlash(float t) 
    {
        // WaitForSeconds counts scaled time, so this delay does not finish while time is paused.
        yield return new WaitForSeconds(t);
        PauseTime();
        ShouldFlash = true;
    }

    // Reloads the level t seconds later
    private IEnumerator ShowLevelEndHUD(float t)
    {
        yield return new WaitForSeconds(t);
        ReloadLevel();
    }

    public void Flash()
    {
        // Only sets the flag; Update then reloads or advances according to CurrentState, or just
        // fades back out when Playing.
        ShouldFlash = true;
    }

    public void     PauseAction()
    {
        PauseTime();
        PauseMenu.SetActive(true);
    }

    public void     PlayAction()
    {
        PauseMenu.SetActive(false);
        PlayTime();
    }

    public void     RestartAction()
    {
        ReloadLevel();
    }

    public void HintAction()
    {
        
    }

    public void BackAction()
    {
        Application.LoadLevel("MainMenu");
    }

    // Executes specific code for whatever level it is 
    private void    LevelSpecificChange()
    {
        // Read again so this method stands on its own even without Start's assignment.
        SC              = SceneManager.GetActiveScene();
        if (SC.name == "Level0") // First Log
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
            {
                // The hint text lives on the first child of the object named TV.
                GameObject.Find("TV").transform.GetChild(0).GetComponent<TextMesh>().text = "( Use WASD to \nReach the Blue Block \nand Rise )";
            }
            
        }

        if (SC.name == "Level1")
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                GameObject.Find("TV").transform.GetChild(0).GetComponent<TextMesh>().text = "( \"Touch\" anywhere to \n stop the boll )";
            }
        }

        if (SC.name == "Level4")
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                GameObject.Find("TV").transform.GetChild(0).GetComponent<TextMesh>().text = "( \"Swipe\" to \nRotate the Camera )";
            }
        }
    }

    public void     AddStar()
    {
        Stars ++;
        // Star UI objects are found as Star1, Star2 and so on in pick order; scale one makes each
        // visible.
        GameObject.Find("Star" + Stars).GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void     BrakeBoll()
    {
        // Bowl reads MobileBrake on each physics step, so braking lasts until UnbrakeBoll clears
        // it.
        GameObject.Find("Boll").GetComponent<Bowl>().MobileBrake = true;
    }

    public void     UnbrakeBoll()
    {
        GameObject.Find("Boll").GetComponent<Bowl>().MobileBrake = false;
    }

    // Temp Menu stuff
    public void MainMenuPlayAction()
    {
        // An unset CurrentLevel reads as 0, so the first play loads Level0.
        var ThisLevel = PlayerPrefs.GetInt("CurrentLevel");
        var ThisLevelString = "Level" + ThisLevel;
        Application.LoadLevel(ThisLevelString);
    }

    public void MainMenuLevelsAction()
    {
        // Enable it
        GameObject.Find("LevelsMenu").GetComponent<RectTransform>().localScale = Vector3.one;

        // For every level , see how many stars set it for
        var LevelsList = GameObject.Find("LevelsMenu").transform.GetChild(1);
        // Each child's name plus "Stars" must match the key NextLevel writes, e.g. Level3Stars.
        for (int i = 3; i < LevelsList.childCount; i++) // 0-2 is close and text
        {
            var Level = LevelsList.GetChild(i).gameObject;
            var LevelStars = PlayerPrefs.GetInt(Level.name + "Stars");
            // Set X amount of stars
            for (int j = 0; j < LevelStars; j++)
            {
                // The first LevelStars children of each level button get the filled sprite; the
                // rest keep theirs.
                Level.transform.GetChild(j).GetComponent<Image>().sprite =
                    Resources.Load<Sprite>("2D/StarCircle");
            }
        }
    }

    public void MainMenuInfoAction()
    {
        GameObject.Find("InfoMenu").GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void MainMenuLoveAction()
    {
        GameObject.Find("SupportMenu").GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void CompanyAction()
    {
        Application.OpenURL("http://studio.example/");
    }

    public void TwitterAction()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }

    public void EmailAction()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }

    public void WebAction()
    {
        Application.OpenURL("http://studio.example/");
    }

    public void RequestLevelsAction()
    {
        Application.OpenURL("http://studio.example/bolls/request/");
    }

    public void RateAction()
    {
        // Appends the runtime platform's enum name as a query value.
        Application.OpenURL("http://studio.example/bolls/rate.php?platform=" + Application.platform);
    }

    public void CloseAction()
    {
        // Menus here are shown at scale one and hidden at scale zero, so this closes every
        // UIScreen at once.
        var Canvases = GameObject.FindGameObjectsWithTag("UIScreen");
        foreach (var Canvas in Canvases)
        {
            Canvas.GetComponent<RectTransform>().localScale = Vector3.zero;
        }
    }

    public void DonateAction()
    {
        Application.OpenURL("http://studio.example/support");
    }

    public void JoinAction()
    {
        Application.OpenURL("http://studio.example/bolls/share/");
    }

    public void ChooseLevelAction(int Level)
    {
        var SelectedLevel = "Level" + Level;
        Application.LoadLevel(SelectedLevel);
    }

    public bool IsMobile()
    {
        // Only iPhone and Android count as mobile; the editor and desktop builds do not.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // Various Misc Stuff

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.data);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    IEnumerator PlayMusic()
    {
        var Audios = new string[] { "Piano", "Snowfall" };
        // The int overload excludes the upper bound, so rand is 0 or 1.
        var rand = Random.Range(0, Audios.Length);
        GetComponent<AudioSource>().enabled = true;
        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/" + Audios[rand]);
        // Playback starts 2.5 s of scaled time after load.
        yield return new WaitForSeconds(2.5f);
        GetComponent<AudioSource>().Play();
    }
}
