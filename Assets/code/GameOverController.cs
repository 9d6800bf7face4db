/*
 * Drives the game-over screen: it shows the stored best and last scores, posts the best score,
 * checks achievements and, half a second later, may show a full-screen interstitial ad based on a
 * counter. Start registers this object with the tagged ad component, and OnDisable unregisters it.
 * The ad component's start and close callbacks toggle m_bPause, which makes Update ignore all
 * input. Otherwise, each frame the back keys reload GamePlay, and presses and releases are raycast
 * from the main camera onto Button-tagged objects, whose names choose the action on release.
 */
using UnityEngine;


public class GameOverController : MonoBehaviour 
{
    public AudioClip m_buttonAudioClip;
    public TextMesh m_bestScoreTM;
    public TextMesh m_scoreTM;
    /// <summary>
    /// Stays null when the scene has no object tagged TGCustomAds; every use below checks for that.
    /// </summary>
    private TGCustomAds m_customAds;
    private bool m_bPause;
    
	// Use this for initialization
	void Start () 
	{
        // We have to find this object in the scene if we are transitioning 
        // scenes, because it won't exist yet
        GameObject customAdsObj = GameObject.FindGameObjectWithTag("TGCustomAds");
        m_customAds = customAdsObj == null ? null : customAdsObj.GetComponent<TGCustomAds>();
		if (m_customAds != null) 
		{
			// Hands over the whole game object rather than this component; OnDisable sets the
			// delegate back to null.
			m_customAds.SetDelegate(gameObject);
		}
	}
    private void OnDisable()
    {
        if (m_customAds != null)
        {
            m_customAds.SetDelegate(null);
        }
    }

    /// <summary>
    /// Shared by every instance of this class and kept across scene loads. Starting at 100 means
    /// the first ShowAds call reaches 101 and shows an ad unless the interval is above 101. After
    /// that an ad appears every interval-count calls: with an interval of 3 the counter goes 0, 1,
    /// 2, then reaches 3, shows and resets.
    /// </summary>
    private static int m_adsShowCount = 100;
    /// <summary>
    /// Public entry point, not called from this class; it reads the BestScore and Score keys from
    /// the PlayerPrefs store into the two text meshes.
    /// </summary>
    public void UpdateScore()
    {
        int iBestScore = PreviewLabs.PlayerPrefs.GetInt("BestScore");
        m_bestScoreTM.text = "Best:   " + iBestScore;
        m_scoreTM.text = "Score:   " + PreviewLabs.PlayerPrefs.GetInt("Score");
        
        // Update score and achievements on google/ios
        Utilities.PostScore(iBestScore);
        AchievementsController.Instance.CheckForAnyAchievementsCompleted();
        
        // Show fullscreen ads
        Invoke("ShowAds", 0.5f);
    }
	private void ShowAds()
	{
		m_adsShowCount++;
		if (m_customAds != null && m_adsShowCount >= m_customAds.GetFullScreenIntervalCount())
		{
			m_adsShowCount = 0;
			HZInterstitialAd.show("default");
		}
	}
	// Update is called once per frame
	void Update () 
    {
        // Set while a full-screen ad is showing, so neither the back keys nor touches are handled
        // then.
        if (m_bPause == true)
            return;
        
        // Escape and Backspace both reload GamePlay; the return skips touch handling for this
        // frame.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace))
        {
            Application.LoadLevel("GamePlay");
            return;
        }

        HandleTouchActions();

    }
    private void HandleTouchActions()
    {
        // Touch input is read only on the three listed mobile platforms; every other platform uses
        // the left mouse button.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
            // Mobile code
            for (int i = 0; i < Input.touchCount; i++)
            {
                // Every active touch is checked, not only the first, so several fingers can press
                // or release buttons in one frame.
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    TouchDownAt(Input.GetTouch(i).position);
                }
                else if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    TouchUpAt(Input.GetTouch(i).position);
                }
                else if (Input.GetTouch(i).phase == TouchPhase.Canceled)
                {
                    TouchCanceled(Input.GetTouch(i).position);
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
        // Only colliders within 1000 units of the camera along the ray count.
        if (Physics.Raycast(intersect, out hit, 1000.0f))
        {

            if (hit.transform.tag.Equals("Button") == true)
            {
                // Any object tagged Button must carry a ButtonState, since bs is used without a
                // null check.
                ButtonState bs = hit.transform.GetComponent<ButtonState>();
                bs.TouchDown();
                if (SoundManager.IsSoundEnabled() == true)
                {
                    AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
                }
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

                // An action fires only when the button under the release point has m_bPressed set;
                // otherwise the release just resets the buttons below.
                if (bs.m_bPressed == true)
                {
                    // Actions are chosen by the GameObject's name, so renaming a button in the
                    // scene disconnects it without any error.
                    if (hit.transform.name == "ReplayButton")
                    {
                        Application.LoadLevel("GamePlay");
                    }
                    else if (hit.transform.name == "ShareButton")
                    {
						Utilities.Share("Playing awesome game, Temple Scary Castle Run : ");
                    }
                    else if (hit.transform.name == "RateButton")
                    {
						Utilities.GotoRating();
                    }
                    else if (hit.transform.name == "GlobalScoresButton")
                    {
                        Utilities.ShowLeaderBoard(0);
                    }
                    else if (hit.transform.name == "AchievementsButton")
                    {
                        AchievementsController.Instance.ShowAchievements();
                    }
                    else if (hit.transform.name == "StoreButton")
                    {
                        Application.LoadLevel("Store");
                    }
                }
            }
        }


        // After every release, whether or not it hit a button, each Button-tagged object that has
        // a ButtonState gets TouchUp.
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
        // A cancelled touch only sends TouchUp to the buttons, so no action fires.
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
    // Called when custom ad becomes available.
	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
	}
	
	// Called when custom ad started.
	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
		Debug.Log ("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        // Pauses input handling in Update until the close callback below clears the flag.
        m_bPause = true;
	}
    
	// Called when custom ad closed.
	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
		Debug.Log ("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
        // Resumes input handling, so the next Update reads keys and touches again.
        m_bPause = false;
	}
}
