/*
 * Runs the local top-ten screen. Start merges the last run's score, read as a string from the
 * PlayerPrefs store, into a ten-row table kept in two parallel lists; it then saves the table and
 * fills the name and score text meshes. Update reveals one row every 0.1 seconds, pulses the alpha
 * of a newly inserted row, and handles button releases that load other scenes. Escape pauses the
 * screen, hides the rows and spawns the rating prefab; ContinueFromPausedState undoes this.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PreviewLabs;

public class LeaderboardController : MonoBehaviour
{
    public AudioClip m_buttonAudioClip;
    public AudioClip m_gameOverSoundAudioClip;
    
    /// <summary>
    /// Ten rows of text meshes set in the inspector. The save, load and copy loops index rows 0 to
    /// 9, so both arrays need at least ten entries.
    /// </summary>
    public TextMesh[] m_names = new TextMesh[10];
    public TextMesh[] m_scores = new TextMesh[10];

    public GameObject m_ratingScreenPrefab;

    public GameObject m_achievementsTile = null;
    
    public Texture2D m_completedThumbnail;
    public Texture2D m_incompletedThumbnail;

    /// <summary>
    /// The next row to reveal and the countdown until it appears; a starting wait of 0 lets the
    /// first row appear on the first unpaused frame.
    /// </summary>
    private int m_enablingIndex = 0;
    private float m_enablingWaitTime = 0.0f;
    /// <summary>
    /// Scores and names are boxed in object lists and cast back with (int) and (string), so each
    /// slot must hold the matching type.
    /// </summary>
    private List<object> m_listScores = new List<object>();
    private List<object> m_listNames = new List<object>();
    private Color m_currentRowColor;
    /// <summary>
    /// Row index of the score inserted on this visit, or -1 when the last run did not make the
    /// table; only that row pulses.
    /// </summary>
    private int m_currentlyInsertedIndex = -1;
    private string inputText = "Your Name";
    private bool m_bPause;
    private static int m_count = 0;
    private TGCustomAds m_customAds;
    private int m_nextscreen;
    
    // Use this for initialization
    void Start()
    {
        // We have to find this object in the scene if we are transitioning 
        // scenes, because it won't exist yet
        GameObject customAdsObj = GameObject.FindGameObjectWithTag("TGCustomAds");
        m_customAds = customAdsObj == null ? null : customAdsObj.GetComponent<TGCustomAds>();
        if (m_customAds != null)
        {
            m_customAds.SetDelegate(gameObject);
        }

        // Runs the ad check one second after the screen opens, through a name-based Invoke and the
        // static counter used in ShowAds.
        Invoke("ShowAds", 1.0f);
        
        m_currentRowColor = new Color(1, 1, 1, 1);
        // Rows start hidden so that Update can reveal them one at a time.
        for (int i = 0; i < m_names.Length; i++)
        {
            m_names[i].renderer.enabled = false;
            m_scores[i].renderer.enabled = false;
        }
        // Ten placeholder entries make the lists long enough for LoadScoresFromPrefs to assign
        // indexes 0 to 9.
        for (int i = 0; i < 10; i++)
        {
            m_listNames.Add("Your Name");
            m_listScores.Add(0);
        }
        LoadScoresFromPrefs();
        int iLastScore = 0;
        if (PreviewLabs.PlayerPrefs.GetString("CurrentScore") != null)
        {
            if (SoundManager.IsSoundEnabled() == true)
            {
                AudioSource.PlayClipAtPoint(m_gameOverSoundAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
            }

            // Convert.ToInt32 throws a FormatException if the stored text is not an integer.
            iLastScore = Convert.ToInt32(PreviewLabs.PlayerPrefs.GetString("CurrentScore"));
            // A last score of 0 or less is neither posted nor inserted, and CurrentScore is then
            // left as it is.
            if (iLastScore > 0)
            {
                Utilities.PostScore(iLastScore);
                // Finds the first row the score beats strictly and inserts above it. Example: with
                // scores 500, 300, 200, a last score of 350 stops at i = 1, giving 500, 350, 300,
                // 200; a score tying 300 would go below it. The lists grow to eleven entries, and
                // the save writes only the first ten, so the lowest score drops off.
                for (int i = 0; i < m_listScores.Count; i++)
                {
                    if (iLastScore > (int)m_listScores[i])
                    {
                        m_listNames.Insert(i, "Your Name");
                        m_listScores.Insert(i, iLastScore);
                        m_currentlyInsertedIndex = i;
                        break;
                    }
                }
                // Resetting CurrentScore to 0 keeps a reload of this scene from inserting the same
                // run twice.
                PreviewLabs.PlayerPrefs.SetString("CurrentScore", "" + 0);
                SaveScoresIntoPrefs();
            }
        }
        
        // I want to save only the unchanged textMesh values because
        // in order to save the current ones, we need to do so on touch up
        // which we don't want.
        LoadScoresFromPrefs();
        // Rows show the first ten list entries; after an insertion the eleventh entry stays in the
        // list but is not shown.
        for (int i = 0; i < m_names.Length; i++)
        {
            m_names[i].text = (string)m_listNames[i];
            m_scores[i].text = "" + (int)m_listScores[i];
        }

        ShowHideButtons();
        AnimateAchievement();
    }
	private void OnDisable()
	{
		if (m_customAds != null)
		{
			m_customAds.SetDelegate(null);
		}
	}
	/// <summary>
	/// This class has its own static counter, which runs separately from the game-over screen's
	/// counter and follows the same interval rule.
	/// </summary>
	private static int m_adsShowCount = 100;
	private void ShowAds()
	{
		m_adsShowCount++;
		if (m_customAds != null && m_adsShowCount >= m_customAds.GetFullScreenIntervalCount())
		{
			m_adsShowCount = 0;
			HZInterstitialAd.show("default");
		}
	}
    
    /// <summary>
    /// When the ShowReplay key holds 0, the menu button moves to x = 0 and the replay button to x =
    /// 10, keeping their y and z; any other value leaves the layout as placed in the scene.
    /// </summary>
    public void ShowHideButtons()
    {
        if (PreviewLabs.PlayerPrefs.GetInt("ShowReplay") == 0)
        {
            GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].name == "MenuButton")
                {
                    buttons[i].transform.position = new Vector3(0.0f, buttons[i].transform.position.y, buttons[i].transform.position.z);
                }
                else if (buttons[i].name == "ReplayButton")
                {
                    buttons[i].transform.position = new Vector3(10.0f, buttons[i].transform.position.y, buttons[i].transform.position.z);
                }
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (m_bPause == true)
            return;

        // Back button
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            // Escape or Backspace pauses the screen and hides the rows behind a new rating-screen
            // instance; the return skips input and the row animations for this frame.
            m_bPause = true;
            EnableScoreLines(false);
            Instantiate(m_ratingScreenPrefab, m_ratingScreenPrefab.transform.position, m_ratingScreenPrefab.transform.rotation);
            return;
        }
        
        HandleTouchActions();
        
        // Reveals one row each time the countdown drops below zero, then waits 0.1 seconds, so all
        // ten rows are visible about 0.9 seconds after the first.
        if (m_enablingIndex < m_names.Length)
        {
            m_enablingWaitTime -= Time.deltaTime;
            if (m_enablingWaitTime < 0.0f)
            {
                m_names[m_enablingIndex].renderer.enabled = true;
                m_scores[m_enablingIndex].renderer.enabled = true;
                m_enablingIndex++;
                m_enablingWaitTime = 0.1f;
            }
        }
        if (m_currentlyInsertedIndex >= 0)
        {
            // Alpha rises by 0.01 per frame and wraps to 0 once it passes 1, so one pulse takes
            // about a hundred frames and depends on the frame rate. The starting alpha of 1 wraps
            // to 0 on the first frame.
            m_currentRowColor.a += 0.01f;
            if (m_currentRowColor.a > 1.0f)
                m_currentRowColor.a = 0.0f;
            m_names[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
            m_scores[m_currentlyInsertedIndex].renderer.material.color = m_currentRowColor;
        }
    }

    private void AnimateAchievement()
    {

    }
    /// <summary>
    /// Copies the visible texts back into the lists and saves them; each score text must parse as
    /// an integer, or Convert.ToInt32 throws.
    /// </summary>
    private void SaveScoresChangesFromUI()
    {
        for (int i = 0; i < 10; i++)
        {
            m_listNames[i] = m_names[i].text;

            m_listScores[i] = Convert.ToInt32(m_scores[i].text);
        }
        SaveScoresIntoPrefs();
    }
    private void LoadScoresFromPrefs()
    {
        for (int i = 0; i < 10; i++)
        {
            // Example for i = 3: when GetString for TGHighScore3Name returns non-null, row 3's
            // name becomes "4", its one-based rank, and its score comes from TGHighScore3Score.
            // Rows without a name value keep their current entries.
            if (PreviewLabs.PlayerPrefs.GetString("TGHighScore" + i + "Name") != null)
            {
                m_listNames[i] = "" + (i + 1);
                m_listScores[i] = PreviewLabs.PlayerPrefs.GetInt("TGHighScore" + i + "Score");
            }
        }
    }
    private void SaveScoresIntoPrefs()
    {
        for (int i = 0; i < 10; i++)
        {
            // Writes rows 0 to 9 under the same keys the load reads, then flushes the store.
            PreviewLabs.PlayerPrefs.SetString("TGHighScore" + i + "Name", (string)m_listNames[i]);
            PreviewLabs.PlayerPrefs.SetInt("TGHighScore" + i + "Score", (int)m_listScores[i]);
        }
        PreviewLabs.PlayerPrefs.Flush();
    }
    private void HandleTouchActions()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
            // Mobile code
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    TouchDownAt(Input.GetTouch(0).position);
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    TouchUpAt(Input.GetTouch(0).position);
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    TouchCanceled(Input.GetTouch(0).position);
                }
            }

        }
        else
        {
            // Not mobile code
            if (Input.GetMouseButtonDown(0))
            {
                TouchDownAt(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                TouchUpAt(Input.mousePosition);
            }
        }
    }
    private void TouchDownAt(Vector3 position)
    {
        Ray intersect = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(intersect, out hit, 1000.0f))
        {
            if (hit.transform.tag.Equals("Button") == true)
            {
                if (SoundManager.IsSoundEnabled() == true)
                {
                    // Here the sound plays before the button's TouchDown, the reverse of the order
                    // used by the game-over and help screens.
                    AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
                }
                ButtonState bs = hit.transform.GetComponent<ButtonState>();
                bs.TouchDown();
            }
        }
    }
    private void TouchUpAt(Vector3 position)
    {
        Ray intersect = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(intersect, out hit, 1000.0f))
        {
            if (hit.transform.tag.Equals("Button") == true)
            {
                ButtonState bs = hit.transform.GetComponent<ButtonState>();

                if (bs.m_bPressed == true)
                {
                    // ReplayButton clears MenuDisplay before loading GamePlay, while MenuButton
                    // loads the same scene without changing it; the flush comes before the load.
                    if (hit.transform.name == "ReplayButton")
                    {
                        PreviewLabs.PlayerPrefs.SetBool("MenuDisplay", false);
                        PreviewLabs.PlayerPrefs.Flush();
                        Application.LoadLevel("GamePlay");
                    }
                    else if (hit.transform.name == "MenuButton")
                    {
                        Application.LoadLevel("GamePlay");
                    }
                    else if (hit.transform.name == "AchievementsButton")
                    {
                        // BackScene is set to Leaderboard and flushed before the Achievements or
                        // Store scene loads.
                        PreviewLabs.PlayerPrefs.SetString("BackScene", "Leaderboard");
                        PreviewLabs.PlayerPrefs.Flush();
                        Application.LoadLevel("Achievements");
                    }
                    else if (hit.transform.name == "StoreButton")
                    {
                        PreviewLabs.PlayerPrefs.SetString("BackScene", "Leaderboard");
                        PreviewLabs.PlayerPrefs.Flush();
                        Application.LoadLevel("Store");
                    }
                    else if (hit.transform.name == "GlobalScoreButton")
                    {
                        Utilities.ShowLeaderBoard(0);
                    }
                }
            }
        }


        // Every release, on a button or not, ends with TouchUp on each Button-tagged object that
        // has a ButtonState.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < objs.Length; i++)
        {
            ButtonState bs = objs[i].GetComponent<ButtonState>();
            if (bs != null)
            {
                bs.TouchUp();
            }
        }
    }
    private void TouchCanceled(Vector3 position)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < objs.Length; i++)
        {
            ButtonState bs = objs[i].GetComponent<ButtonState>();
            if (bs != null)
            {
                bs.TouchUp();
            }
        }
    }
    public void ContinueFromPausedState()
    {
        // Public resume hook: it clears the pause and shows all rows again, including rows the
        // reveal animation has not reached yet.
        m_bPause = false;
        EnableScoreLines(true);
    }
    private void EnableScoreLines(bool bEnable)
    {
        for (int i = 0; i < m_names.Length; i++)
        {
            // Sets every row's renderer at once, whatever the reveal cursor says.
            m_names[i].renderer.enabled = bEnable;
            m_scores[i].renderer.enabled = bEnable;
        }
    }
    
    // Called when custom ad becomes available.
	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
	}
	
	// Called when custom ad started.
	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
        // An ad start pauses Update in the same way as the back key, but leaves the rows visible.
        m_bPause = true;
	}
    
	// Called when custom ad closed.
	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
        // Resumes Update's input handling and row animations.
        m_bPause = false;
	}
}
