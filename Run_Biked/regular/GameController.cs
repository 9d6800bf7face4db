/*
 * Runs the endless-road gameplay scene: it loads assets behind a loading percentage and then keeps
 * a short track of pooled road tiles ahead of the player, each dressed with coins, hurdles, lamp
 * posts and an occasional power. Start launches the LoadAllResources coroutine, which ends by
 * calling InitializeScene. InitializeScene fills the per-type object pools and places the first
 * road, and after that Update adds at most one road per frame. Every road, hurdle and power is
 * taken from a pool and put back into it, never created or destroyed. While a T junction's two
 * branches are pending, new roads and environment changes wait until TShapeTurnAreaArrivedTurning
 * keeps one branch and returns the other to its pools. The shared m_bPause flag stops Update while
 * loading, while paused, while an ad shows and after game over.
 */
using UnityEngine;
using System.Collections;

public interface LevelInfo
{
	string GetAsString();
}

public class GameController : MonoBehaviour, LevelInfo
{
	public AudioClip m_buttonAudioClip;
	public GameObject m_ratingScreenPrefab;
	public GameObject m_ratingScreenWithoutAdsPrefab;
	public GameObject m_pauseScreenPrefab;
	public GameObject[] m_roadsLoaded1;
	public GameObject[] m_roadsLoaded2;
	/// <summary>
	/// Pool of inactive roads: an ArrayList of ArrayLists indexed by the int value of RoadType,
	/// built in InitializeScene with one entry for each value from 0 to m_maxTypeAdded.
	/// </summary>
	private ArrayList m_roadsNotInGame = new ArrayList();
	/// <summary>
	/// Main track in placement order. Index 0 is the oldest tile and is the one Update may recycle,
	/// and the last entry is the tile the next road attaches to.
	/// </summary>
	private ArrayList m_roads = new ArrayList();
	/// <summary>
	/// Roads built off the west side of the latest T junction. While either branch list is
	/// non-empty, no main roads are added and the environment does not change.
	/// </summary>
	private ArrayList m_roadsLeft = new ArrayList();
	private ArrayList m_roadsRight = new ArrayList();
	public RoadType[] m_roadsRotating;
	public RoadType[] m_roadsTShapes;
	public RoadType[] m_roadsStraights;
	public RoadType[] m_roadsEnvSeperators;
	/// <summary>
	/// Countdown to the next recycle check. The first check runs after 2 seconds, and later checks
	/// run every m_durationForRemovalCheck seconds.
	/// </summary>
	private float m_testForRemoval = 2.0f;
	private float m_durationForRemovalCheck = 0.5f;
	public GameObject m_player1;
	/// <summary>
	/// Static, so the "Road N" naming keeps counting across scene reloads.
	/// </summary>
	private static int m_roadIndex = 0;
	private bool m_bPause = false;
	public RoadType m_maxTypeAdded;
	public TextMesh m_goldCoinsTM;
	public GameObject[] m_hurdlesLoaded;
	/// <summary>
	/// Hurdle pools, also holding lamp posts, indexed by the int value of HurdleType in the same
	/// way as m_roadsNotInGame.
	/// </summary>
	private ArrayList m_hurdlesNotInGame = new ArrayList();
	/// <summary>
	/// Active hurdles in placement order, which follows road order, so removal can stop at the
	/// first hurdle whose road is still active.
	/// </summary>
	private ArrayList m_hurdles = new ArrayList();
	public HurdleType m_maxHurdleTypeAdded;
	public RoadType[] m_env1Roads;
	public HurdleType[] m_env1Hurdles;
	public int[] m_env1Sequences;
	public RoadType[] m_env2Roads;
	public HurdleType[] m_env2Hurdles;
	public int[] m_env2Sequences;
	public RoadType[] m_env3Roads;
	public HurdleType[] m_env3Hurdles;
	public int[] m_env3Sequences;
	public RoadType[] m_env4Roads;
	public HurdleType[] m_env4Hurdles;
	public int[] m_env4Sequences;
	public RoadType[] m_env5Roads;
	public HurdleType[] m_env5Hurdles;
	public int[] m_env5Sequences;
	public GameObject[] m_lampPostsLeft;
	public GameObject[] m_lampPostsRight;
	public HurdleType m_leftLampPostType;
	public HurdleType m_rightLampPostType;
	public GameObject[] m_powersLoaded;
	/// <summary>
	/// Power pools. InitializeScene creates exactly five, for indices 0 to 4, whatever
	/// m_maxPowerAllowed is.
	/// </summary>
	private ArrayList m_powersNotInGame = new ArrayList();
	private ArrayList m_powers = new ArrayList();
	public PowerType m_maxPowerAllowed;

	/// <summary>
	/// Scripted road types for the starting environment, copied in InitializeScene and read one per
	/// GetNextPossibleRoadType call until used up.
	/// </summary>
	private ArrayList m_sequences = new ArrayList();

	public EnvType m_envType = EnvType.kEnvType1;
	public GameObject m_scoreBoardGO;
	private bool m_bReady = false;
	private PlayerControl m_playerControl1;
	public GameObject[] m_buttons;
	private float m_durationToSendData = 0.1f;
	private float m_timeToSendData;
	private int m_goldCoinsCollected = 0;
	private float m_durationToAddGoldCoins = 10.0f;
	private float m_timeToAddGoldCoins;
	private float m_timeToStartAddingGoldCoins = 4.0f;
	public float m_goldCoinPosition = 0.04019267f;
	private bool m_bEnableRandomPower = false;
	private float m_durationToEnableRandomPower = 20.0f;
	private float m_timeToEnableRandomPower;
	private int m_currentEnvTileCounter = 0;
	public int m_changeEnvironmentAfterTiles = 30;
	public TextMesh m_loadingTM;
	public GameObject m_hitButton;

	/// <summary>
	/// Road types (stored as int) that run parallel to m_roads. An entry is added with every main
	/// road and the first entry is removed when the oldest road is recycled, which keeps both lists
	/// the same length.
	/// </summary>
	private ArrayList m_typesInserted = new ArrayList();
	/// <summary>
	/// Types on the pending branches. They count toward the repeat limit in GetNextPossibleRoadType
	/// and are cleared once a turn is taken.
	/// </summary>
	private ArrayList m_typesInsertedLeft = new ArrayList();
	private ArrayList m_typesInsertedRight = new ArrayList();
	/// <summary>
	/// Starts at -1 because GetNextPossibleRoadType increments it before reading, so the first call
	/// reads sequence index 0.
	/// </summary>
	private int m_sequenceIndexer = -1;
	private int m_numberOfRoadsToBeLoadedAtAnyTime = 6;
	/// <summary>
	/// Hurdle type used for lamp posts. It switches between the left and right types each time a
	/// rotating road is dressed.
	/// </summary>
	private HurdleType m_currentLampPostType;
	public GameObject m_gameOverScreen;
	public GameObject m_title;
	public bool m_bAlwaysEnableCoins = false;
	

	public GameObject[] m_characters;

	public AssetGPULoader m_gpuLoader;
	private float m_loadPercentage = 0.0f;
	private TGCustomAds m_customAds;
	/// <summary>
	/// Static, so the full-screen ad is shown at most once per application run even if the scene is
	/// reloaded.
	/// </summary>
	private static bool m_bFullScreenAdsShown = false;



	/// <summary>
	/// Caps the frame rate and moves the in-app purchase gold balance into SSCurrency once. It also
	/// grants 200 starting coins once, with each grant guarded by its own saved flag so it never
	/// repeats. Last, it activates only the saved character.
	/// </summary>
	private void Awake()
	{
		Application.targetFrameRate = 30;

		if (TGInAppPurchases.Instance.m_systemReady)
		{
			Debug.Log("InPurchase SystemReady");
		}

		Debug.Log("Gold From Uni : " + Unibiller.GetCurrencyBalance("gold") + " -- " + ((int)Unibiller.GetCurrencyBalance("gold")));
		// The flag is saved and flushed right after the credit, so a later launch skips the
		// migration and the balance is not credited twice.
		bool GoldConvertedToLocalCurrencySystem = PreviewLabs.PlayerPrefs.GetBool("MovedToLocalCurrencySystem", false);
		if (!GoldConvertedToLocalCurrencySystem)
		{
			SSCurrency.Instance.Credit((int)Unibiller.GetCurrencyBalance("gold"));
			PreviewLabs.PlayerPrefs.SetBool("MovedToLocalCurrencySystem", true);
			PreviewLabs.PlayerPrefs.Flush();
		}

		bool FreeCoinsAdded = PreviewLabs.PlayerPrefs.GetBool("FreeCoinsAdded", false);
		if (!FreeCoinsAdded)
		{
			SSCurrency.Instance.Credit(200);
			PreviewLabs.PlayerPrefs.SetBool("FreeCoinsAdded", true);
			PreviewLabs.PlayerPrefs.Flush();
		}

		int nPlayerType = PreviewLabs.PlayerPrefs.GetInt("PlayerType", 0);
		// A saved index beyond the current character list, for example 5 with only 3 characters,
		// falls back to character 0.
		if (nPlayerType >= m_characters.Length)
		{
			nPlayerType = 0;
		}

		// All characters are turned off first, so exactly one ends up active.
		for (int nCount = 0; nCount < m_characters.Length; nCount++)
		{
			m_characters[nCount].SetActive(false);
		}

		m_player1 = m_characters[nPlayerType];
		m_player1.SetActive(true);
		m_playerControl1 = m_player1.GetComponent<PlayerControl>();
		m_goldCoinsTM.text = "" + m_goldCoinsCollected;
		// Both timers start at their full period: coins first appear once the coin timer drops
		// below m_timeToStartAddingGoldCoins, and the first random power becomes eligible after
		// the initial power duration.
		m_timeToAddGoldCoins = m_durationToAddGoldCoins;
		m_timeToEnableRandomPower = m_durationToEnableRandomPower;

		m_hitButton.SetActive(false);

		UpdateLoading();

	}

	private void UpdateLoading()
	{
		m_loadingTM.text = "Loading.. " + m_loadPercentage + " %";
	}

	// Use this for initialization
	void Start()
	{
		// The ads object is optional. Without it, m_customAds stays null and every ad callback
		// path checks for that.
		GameObject customAdsGO = GameObject.FindGameObjectWithTag("TGCustomAds");
		m_customAds = (customAdsGO == null) ? null : customAdsGO.GetComponent<TGCustomAds>();
		if (m_customAds != null)
		{
			m_customAds.SetDelegate(gameObject);
		}

		HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		HZInterstitialAd.fetch("default");

		m_currentLampPostType = m_leftLampPostType;

		// The player is hidden and paused and m_bPause is set until InitializeScene finishes. This
		// keeps Update from building roads against pools that do not exist yet.
		m_player1.SetActive(false);
		m_bPause = true;
		m_playerControl1.Pause(true);

		// The coroutine is started by name, so Unity resolves it by reflection and renaming
		// LoadAllResources breaks this call without a compile error.
		StartCoroutine("LoadAllResources");
	}

	/// <summary>
	/// Static, so sign-in happens only on the first enable in a run, not on every scene reload.
	/// </summary>
	static bool m_bFirstTimeInScene = true;

	void OnEnable()
	{
		if (m_bFirstTimeInScene)
		{
			m_bFirstTimeInScene = false;
			MPServices.Instance.SignIn();
		}
	}

	/// <summary>
	/// Clears the delegate so the ads object stops sending callbacks to a disabled controller.
	/// </summary>
	void OnDisable()
	{
		if (m_customAds != null)
			m_customAds.SetDelegate(null);
	}



	/// <summary>
	/// Builds the empty pools and files every preplaced road, hurdle and power into the pool for
	/// its type, deactivating each one. It then copies the current environment's road sequence,
	/// places the first road and shows the menu buttons. It finishes by unpausing the game. It must
	/// run after the loading coroutine and before Update does any work.
	/// </summary>
	void InitializeScene()
	{
		// The loop runs up to and including m_maxTypeAdded. A RoadType above that value would
		// index past the pool list.
		for (int nIndex = 0; nIndex <= (int)m_maxTypeAdded; nIndex++)
		{
			m_roadsNotInGame.Add(new ArrayList());
		}

		for (int nIndex = 0; nIndex <= (int)m_maxHurdleTypeAdded; nIndex++)
		{
			m_hurdlesNotInGame.Add(new ArrayList());
		}

		for (int nIndex = 0; nIndex <= 4; nIndex++)
		{
			m_powersNotInGame.Add(new ArrayList());
		}

		// Only this first road array skips null entries and hides its gold coins. Entries in
		// m_roadsLoaded2 are used as they are.
		for (int nIndex = 0; nIndex < m_roadsLoaded1.Length; nIndex++)
		{
			GameObject goRoad = m_roadsLoaded1[nIndex];
			if (goRoad != null)
			{
				RoadInfo rdInfo = goRoad.GetComponent<RoadInfo>();

				for (int nIndex2 = 0; nIndex2 < rdInfo.m_goldCoins.Length; nIndex2++)
				{
					GameObject goGoldCoin = rdInfo.m_goldCoins[nIndex2];
					goGoldCoin.SetActive(false);
				}

				ArrayList list = ((ArrayList)m_roadsNotInGame[(int)rdInfo.m_type]);
				list.Add(goRoad);
				goRoad.SetActive(false);
			}
		}

		for (int nIndex = 0; nIndex < m_roadsLoaded2.Length; nIndex++)
		{
			GameObject go = m_roadsLoaded2[nIndex];
			RoadInfo rdInfo = go.GetComponent<RoadInfo>();

			ArrayList list = ((ArrayList)m_roadsNotInGame[(int)rdInfo.m_type]);
			list.Add(go);
			go.SetActive(false);
		}

		m_loadPercentage = 90.0f;
		UpdateLoading();

		for (int nIndex = 0; nIndex < m_hurdlesLoaded.Length; nIndex++)
		{
			GameObject goHurdle = m_hurdlesLoaded[nIndex];
			HurdleInfo hInfo = goHurdle.GetComponent<HurdleInfo>();
			ArrayList list = (ArrayList)m_hurdlesNotInGame[(int)hInfo.m_type];
			list.Add(goHurdle);
			goHurdle.SetActive(false);
		}

		for (int nIndex = 0; nIndex < m_powersLoaded.Length; nIndex++)
		{
			GameObject goPower = m_powersLoaded[nIndex];
			PowerInfo pInfo = goPower.GetComponent<PowerInfo>();
			// The prefab's own rotation is kept, so placing a power later can combine it with the
			// road's rotation instead of overwriting it.
			pInfo.m_rotation = goPower.transform.rotation;
			ArrayList list = (ArrayList)m_powersNotInGame[(int)pInfo.m_type];
			list.Add(goPower);
			goPower.SetActive(false);
		}

		if (m_envType == EnvType.kEnvType1)
		{
			for (int nIndex = 0; nIndex < m_env1Sequences.Length; nIndex++)
			{
				m_sequences.Add(m_env1Sequences[nIndex]);
			}
		}
		else if (m_envType == EnvType.kEnvType2)
		{
			for (int nIndex = 0; nIndex < m_env2Sequences.Length; nIndex++)
			{
				m_sequences.Add(m_env2Sequences[nIndex]);
			}
		}
		else if (m_envType == EnvType.kEnvType3)
		{
			for (int nIndex = 0; nIndex < m_env3Sequences.Length; nIndex++)
			{
				m_sequences.Add(m_env3Sequences[nIndex]);
			}
		}
		else if (m_envType == EnvType.kEnvType4)
		{
			for (int nIndex = 0; nIndex < m_env4Sequences.Length; nIndex++)
			{
				m_sequences.Add(m_env4Sequences[nIndex]);
			}
		}
		else if (m_envType == EnvType.kEnvType5)
		{
			for (int nIndex = 0; nIndex < m_env5Sequences.Length; nIndex++)
			{
				m_sequences.Add(m_env5Sequences[nIndex]);
			}
		}

		// Places only the first road at the origin. Update adds the rest, one per frame, until
		// m_numberOfRoadsToBeLoadedAtAnyTime is reached.
		AddRoadsIfRequired();

		EnableButtons(true);

		m_scoreBoardGO.SetActive(false);

		PreviewLabs.PlayerPrefs.SetBool("MenuDisplay", true);
		PreviewLabs.PlayerPrefs.Flush();

		// The power-spawn upgrade level sets the interval between random powers: level 0 gives 20
		// seconds and each level shortens it, down to 8 seconds at level 5. Any other level keeps
		// the value already set.
		Purchase m_purchase = Purchases.Instance.GetFillPowerSpawnPurchase(0);
		switch (m_purchase.m_currentLevel)
		{
			case 0:
				{
					m_durationToEnableRandomPower = 20;
					break;
				}
			case 1:
				{
					m_durationToEnableRandomPower = 16;
					break;
				}
			case 2:
				{
					m_durationToEnableRandomPower = 14;
					break;
				}
			case 3:
				{
					m_durationToEnableRandomPower = 12;
					break;
				}
			case 4:
				{
					m_durationToEnableRandomPower = 10;
					break;
				}
			case 5:
				{
					m_durationToEnableRandomPower = 8;
					break;
				}
		}

		m_player1.SetActive(true);
		m_playerControl1.Pause(false);

		m_loadPercentage = 100.0f;
		UpdateLoading();
		m_loadingTM.gameObject.SetActive(false);

		m_bPause = false;
	}

	/// <summary>
	/// Loads the Textures, Models and Materials resource folders and walks every road's renderers.
	/// It yields a frame between steps so the loading text can update, then warms up shaders and
	/// calls InitializeScene as its last step.
	/// </summary>
	IEnumerator LoadAllResources()
	{
		m_loadPercentage = 10.0f;
		UpdateLoading();
		yield return 0;

		Resources.LoadAll("Textures");
		m_loadPercentage = 40.0f;
		UpdateLoading();
		yield return 0;

		Resources.LoadAll("Models");
		m_loadPercentage = 60.0f;
		UpdateLoading();
		yield return 0;

		Resources.LoadAll("Materials");
		m_loadPercentage = 70.0f;
		UpdateLoading();
		yield return 0;

		float textureHeights = 0;

		for (int nCount = 0; nCount < m_roadsLoaded1.Length; nCount++)
		{
			Renderer[] renderers = m_roadsLoaded1[nCount].GetComponentsInChildren<Renderer>();

			for (int nCount2 = 0; nCount2 < renderers.Length; nCount2++)
			{
				if ((renderers[nCount2].sharedMaterial != null) && (renderers[nCount2].sharedMaterial.mainTexture != null))
				{
					textureHeights += renderers[nCount2].sharedMaterial.mainTexture.height;
				}
			}
			yield return 0;
		}

		m_loadPercentage = 80.0f;
		UpdateLoading();

		for (int nCount = 0; nCount < m_roadsLoaded2.Length; nCount++)
		{
			Renderer[] renderers = m_roadsLoaded2[nCount].GetComponentsInChildren<Renderer>();

			for (int nCount2 = 0; nCount2 < renderers.Length; nCount2++)
			{
				if ((renderers[nCount2].sharedMaterial != null) && (renderers[nCount2].sharedMaterial.mainTexture != null))
				{
					textureHeights += renderers[nCount2].sharedMaterial.mainTexture.height;
				}
			}
			yield return 0;
		}

		m_loadPercentage = 90;
		UpdateLoading();

		// Waits briefly before warming up all shaders, which is the last step before
		// InitializeScene.
		yield return new WaitForSeconds(0.1f);

		Shader.WarmupAllShaders();

		m_loadPercentage = 100;
		UpdateLoading();

		InitializeScene();
	}

	public void SetPause()
	{
		m_bPause = true;
	}

	/// <summary>
	/// Pauses Update, shows the game-over screen with a fresh score and brings back the title.
	/// </summary>
	public void ShowGameOver()
	{
		m_bPause = true;
		m_gameOverScreen.SetActive(true);
		m_gameOverScreen.GetComponent<GameOverController>().UpdateScore();
		m_hitButton.SetActive(false);
		m_title.SetActive(true);
	}

	private void EnableButtons(bool bEnable)
	{
		for (int nIndex = 0; nIndex < m_buttons.Length; nIndex++)
		{
			m_buttons[nIndex].SetActive(bEnable);
		}
	}

	/// <summary>
	/// Called through Invoke by name, one second after Play. It starts the run by resetting the
	/// player's rotation and putting the player into the running state, then shows the score board
	/// and the hit button.
	/// </summary>
	private void MakePlayerReady()
	{
		m_playerControl1.ResetRotation();
		m_playerControl1.SetReady();
		m_playerControl1.SetRunningState();
		m_scoreBoardGO.SetActive(true);

		m_hitButton.SetActive(true);
	}



	/// <summary>
	/// Tunes the main camera's SmoothFollow for gameplay. It assumes that component is on
	/// Camera.main.
	/// </summary>
	private void ResetCameraFollow()
	{
		SmoothFollow follow = Camera.main.GetComponent("SmoothFollow") as SmoothFollow;
		follow.rotationDamping = 5;
		follow.heightDamping = 100;
		follow.height = 0.3f;
		follow.distance = 1.5f;
	}

	// Update is called once per frame
	void Update()
	{
		// Nothing runs while paused, so no roads are added or recycled and touches are ignored,
		// including the pause screen's own flow.
		if (m_bPause)
		{
			return;
		}

		AddRoadsIfRequired();

		// The environment changes only after more than m_changeEnvironmentAfterTiles tiles have
		// been dressed and no T branches are pending. It cycles 1, 2, 3, 4, 5 and back to 1.
		if ((m_currentEnvTileCounter > m_changeEnvironmentAfterTiles) &&
			(m_roadsLeft.Count == 0) && (m_roadsRight.Count == 0))
		{
			m_currentEnvTileCounter = 0;
			if (m_envType == EnvType.kEnvType1)
			{
				m_envType = EnvType.kEnvType2;
			}
			else if (m_envType == EnvType.kEnvType2)
			{
				m_envType = EnvType.kEnvType3;
			}
			else if (m_envType == EnvType.kEnvType3)
			{
				m_envType = EnvType.kEnvType4;
			}
			else if (m_envType == EnvType.kEnvType4)
			{
				m_envType = EnvType.kEnvType5;
			}
			else if (m_envType == EnvType.kEnvType5)
			{
				m_envType = EnvType.kEnvType1;
			}

			// Environment 4 starts its counter at a quarter of the limit, so it lasts a shorter
			// time. With the default of 30, integer division gives 7, so it ends after 24 more
			// tiles instead of 31.
			if (m_envType == EnvType.kEnvType4)
				m_currentEnvTileCounter = m_changeEnvironmentAfterTiles / 4;

			AddEnvRoadChanger();
		}


		// Checks only the oldest road, and at most once every m_durationForRemovalCheck seconds. A
		// road is recycled only when none of its listed child renderers is visible to any camera.
		m_testForRemoval -= Time.deltaTime;

		if ((m_testForRemoval < 0) && (m_roads.Count > 0))
		{
			m_testForRemoval = m_durationForRemovalCheck;

			//Runs through all children of a road GameObject and checks if they're visible & if so skips....this is so each section of the road will unload as the characters are away from these parts of the scene.
			GameObject goRoad = m_roads[0] as GameObject;
			RoadInfo roadInfo = goRoad.GetComponent<RoadInfo>();

			bool bVisible = false;

			for (int nIndex = 0; nIndex < roadInfo.m_GOs.Length; nIndex++)
			{
				if (roadInfo.m_GOs[nIndex].renderer.isVisible)
				{
					bVisible = true;
					break;
				}
			}

			if (!bVisible)
			{
				ArrayList list = (ArrayList)m_roadsNotInGame[(int)goRoad.GetComponent<RoadInfo>().m_type];
				goRoad.SetActive(false);
				list.Add(goRoad);
				m_roads.RemoveAt(0);
				// m_typesInserted must lose its first entry along with m_roads so the two lists
				// stay aligned.
				m_typesInserted.RemoveAt(0);

				// Hurdles and powers are checked right after their road is deactivated, because
				// their removal depends on activeSelf of the parent road.
				CheckForHurdleRemoval();
				CheckForPowerRemoval();
			}
		}

		HandleTouchActions();

		// The coin timer repeats every m_durationToAddGoldCoins seconds. With 10 and 4, roads
		// dressed during the last 4 seconds of each 10-second cycle get coins.
		m_timeToAddGoldCoins -= Time.deltaTime;
		if (m_timeToAddGoldCoins < 0)
		{
			m_timeToAddGoldCoins = m_durationToAddGoldCoins;
		}

		// After each interval, the next road that has a power positioner may receive a power.
		// InitializeOtherAspectsOfRoad clears the flag once a power is actually placed.
		m_timeToEnableRandomPower -= Time.deltaTime;
		if (m_timeToEnableRandomPower < 0)
		{
			m_bEnableRandomPower = true;
			m_timeToEnableRandomPower = m_durationToEnableRandomPower;
		}
	}

	/// <summary>
	/// Returns hurdles to their pools from the front of the list until it reaches one whose parent
	/// road is still active. Stepping the index back after RemoveAt keeps the loop from skipping
	/// the element that shifted into that slot.
	/// </summary>
	private void CheckForHurdleRemoval()
	{
		for (int nIndex = 0; nIndex < m_hurdles.Count; nIndex++)
		{
			GameObject goHurdle = m_hurdles[nIndex] as GameObject;

			HurdleInfo hInfo = goHurdle.GetComponent<HurdleInfo>();
			if (hInfo.m_parentRoad.activeSelf)
			{
				break;
			}

			ArrayList list = (ArrayList)m_hurdlesNotInGame[(int)hInfo.m_type];
			list.Add(goHurdle);
			goHurdle.SetActive(false);
			m_hurdles.RemoveAt(nIndex);
			nIndex--;
		}
	}

	/// <summary>
	/// Returns powers to their pools in the same front-first way as hurdles, stopping at the first
	/// power whose road is still active.
	/// </summary>
	private void CheckForPowerRemoval()
	{
		for (int nIndex = 0; nIndex < m_powers.Count; nIndex++)
		{
			GameObject goPower = m_powers[nIndex] as GameObject;

			PowerInfo pInfo = goPower.GetComponent<PowerInfo>();
			if (pInfo.m_parentRoad.activeSelf)
			{
				break;
			}
			goPower.SetActive(false);

			ArrayList list = (ArrayList)m_powersNotInGame[(int)pInfo.m_type];
			list.Add(goPower);
			m_powers.RemoveAt(nIndex);
			nIndex--;
		}
	}

	/// <summary>
	/// Positions and turns a road so it joins lastRoad on the side given by dir, then dresses it.
	/// The offset is half of each road's m_length, chosen by which of 0, 90, 180 or 270 degrees
	/// (±1) the last road faces. For example, if the last road faces 0° with length 10 and the new
	/// road has length 6, any direction other than east or west puts it at z = 0 + 5 + 3 = 8. East
	/// turns it to 90° and puts it at x = 8 instead.
	/// </summary>
	private void PlaceRoad(GameObject road, GameObject lastRoad, Direction dir)
	{
		Vector3 pos = new Vector3(0, 0, 0);
		float nRotation = 0;

		RoadInfo rdInfo = road.GetComponent("RoadInfo") as RoadInfo;
		// With no main roads yet, the road stays at the origin with no rotation. This also happens
		// for branch roads while m_roads is empty.
		if (m_roads.Count > 0)
		{
			RoadInfo rdInfo2 = lastRoad.GetComponent("RoadInfo") as RoadInfo;

			nRotation = lastRoad.transform.eulerAngles.y;
			if (dir == Direction.kEast)
			{
				nRotation += 90;
				if (lastRoad.transform.eulerAngles.y >= 269 && lastRoad.transform.eulerAngles.y <= 271)
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
				}
				else if (lastRoad.transform.eulerAngles.y >= 89 && lastRoad.transform.eulerAngles.y <= 91)
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
				}
				else if (lastRoad.transform.eulerAngles.y >= 179 && lastRoad.transform.eulerAngles.y <= 181)
				{
					pos.x = lastRoad.transform.position.x - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
				else
				{
					pos.x = lastRoad.transform.position.x + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
			}
			else if (dir == Direction.kWest)
			{
				nRotation += 270;
				if (lastRoad.transform.eulerAngles.y >= 269 && lastRoad.transform.eulerAngles.y <= 271)
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
				}
				else if (lastRoad.transform.eulerAngles.y >= 89 && lastRoad.transform.eulerAngles.y <= 91)
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
				}
				else if (lastRoad.transform.eulerAngles.y >= 179 && lastRoad.transform.eulerAngles.y <= 181)
				{
					pos.x = lastRoad.transform.position.x + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
				else
				{
					pos.x = lastRoad.transform.position.x - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
			}
			else
			{
				if (lastRoad.transform.eulerAngles.y >= 269 && lastRoad.transform.eulerAngles.y <= 271)
				{
					pos.x = lastRoad.transform.position.x - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
				else if (lastRoad.transform.eulerAngles.y >= 89 && lastRoad.transform.eulerAngles.y <= 91)
				{
					pos.x = lastRoad.transform.position.x + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z;
				}
				else if (lastRoad.transform.eulerAngles.y >= 179 && lastRoad.transform.eulerAngles.y <= 181)
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z - (rdInfo2.m_length / 2) - (rdInfo.m_length / 2);
				}
				else
				{
					pos.x = lastRoad.transform.position.x;
					pos.y = lastRoad.transform.position.y;
					pos.z = lastRoad.transform.position.z + (rdInfo2.m_length / 2) + (rdInfo.m_length / 2);
				}
			}
		}
		// The rotation is reset before Rotate because Rotate adds to the current rotation, and a
		// pooled road still holds its old rotation.
		road.transform.rotation = Quaternion.identity;
		road.transform.Rotate(0, nRotation, 0);
		road.transform.position = pos;

		InitializeOtherAspectsOfRoad(road, lastRoad);
	}

	/// <summary>
	/// Dresses a freshly placed road with a coin lane, possibly a power, a random number of hurdles
	/// for the current environment and lamp posts on the current side. Each dressing step takes
	/// objects from the pools only when they are available. Every item is linked to the road
	/// through m_parentRoad, so it is recycled when the road is. Each call counts one tile toward
	/// the environment change.
	/// </summary>
	private void InitializeOtherAspectsOfRoad(GameObject road, GameObject lastRoad)
	{
		RoadInfo rdInfo = road.GetComponent("RoadInfo") as RoadInfo;

		float nCoinPosition = m_goldCoinPosition;
		// The random value picks the coin lane: 0 is left (-m_goldCoinPosition), 1 is the centre
		// and 2 is right.
		int nPosition = TGUnityUtilities.RandomNumber(0, 2);
		switch (nPosition)
		{
			case 0:
				nCoinPosition = -m_goldCoinPosition;
				break;
			case 1:
				nCoinPosition = 0;
				break;
			case 2:
				nCoinPosition = m_goldCoinPosition;
				break;
		}

		if (m_bAlwaysEnableCoins)
		{
			rdInfo.EnableGoldCoins(true, nCoinPosition);
		}

		else
		{
			rdInfo.EnableGoldCoins((m_timeToAddGoldCoins < m_timeToStartAddingGoldCoins) ? true : false, nCoinPosition);
		}

		rdInfo.DoRandomMovementIfEnabled(nCoinPosition);

		if (m_bEnableRandomPower)
		{
			//Check if there is a Power positioner
			if (rdInfo.m_powerPositioner != null)
			{
				// The pool index comes from TGUnityUtilities.RandomNumber with bounds 0 and
				// m_maxPowerAllowed. If that pool is empty, the flag stays set and the next
				// eligible road tries again.
				int power = TGUnityUtilities.RandomNumber(0, (int)m_maxPowerAllowed);
				ArrayList list = (ArrayList)m_powersNotInGame[power];
				if (list.Count > 0)
				{
					GameObject go = (GameObject)list[0];
					PowerInfo pInfo = go.GetComponent<PowerInfo>();
					Vector3 v = rdInfo.m_powerPositioner.transform.position;
					// The power is raised to a fixed height of 0.6, and its stored prefab rotation
					// is turned to match the road's direction.
					v.y = 0.6f;
					go.transform.position = v;
					go.transform.rotation = pInfo.m_rotation * road.transform.rotation;
					go.SetActive(true);
					//Ensure this is inside the Road loop so it's also removed when it falls off the screen
					pInfo.m_parentRoad = road;
					m_powers.Add(go);
					list.RemoveAt(0);

					m_bEnableRandomPower = false;
					m_timeToEnableRandomPower = m_durationToEnableRandomPower;
				}
			}
		}

		int hurdle = 0;

		if (m_envType == EnvType.kEnvType1)
		{
			hurdle = m_env1Hurdles.Length;
		}
		else if (m_envType == EnvType.kEnvType2)
		{
			hurdle = m_env2Hurdles.Length;
		}
		else if (m_envType == EnvType.kEnvType3)
		{
			hurdle = m_env3Hurdles.Length;
		}
		else if (m_envType == EnvType.kEnvType4)
		{
			hurdle = m_env4Hurdles.Length;
		}
		else if (m_envType == EnvType.kEnvType5)
		{
			hurdle = m_env5Hurdles.Length;
		}

		if (hurdle > 0)
		{
			// The hurdle count is random, and hurdle positions are filled in order from the first
			// one. A road with 3 positions and a count of 2 uses only positions 0 and 1.
			int nNumberOfHurdles = TGUnityUtilities.RandomNumber(0, rdInfo.m_hurdlePositions.Length);
			for (int nIndex = 0; nIndex < nNumberOfHurdles; nIndex++)
			{
				GameObject goHurdlePos = rdInfo.m_hurdlePositions[nIndex];

				HurdleType hurdleType = HurdleType.kType1;

				if (m_envType == EnvType.kEnvType1)
				{
					hurdleType = m_env1Hurdles[TGUnityUtilities.RandomNumber(0, m_env1Hurdles.Length - 1)];
				}
				else if (m_envType == EnvType.kEnvType2)
				{
					hurdleType = m_env2Hurdles[TGUnityUtilities.RandomNumber(0, m_env2Hurdles.Length - 1)];
				}
				else if (m_envType == EnvType.kEnvType3)
				{
					hurdleType = m_env3Hurdles[TGUnityUtilities.RandomNumber(0, m_env3Hurdles.Length - 1)];
				}
				else if (m_envType == EnvType.kEnvType4)
				{
					hurdleType = m_env4Hurdles[TGUnityUtilities.RandomNumber(0, m_env4Hurdles.Length - 1)];
				}
				else if (m_envType == EnvType.kEnvType5)
				{
					hurdleType = m_env5Hurdles[TGUnityUtilities.RandomNumber(0, m_env5Hurdles.Length - 1)];
				}

				ArrayList list = (ArrayList)m_hurdlesNotInGame[(int)hurdleType];
				if (list.Count > 0)
				{
					GameObject go = (GameObject)list[0];
					// The hurdle keeps its own height and takes only x and z from the position
					// marker.
					go.transform.position = new Vector3(goHurdlePos.transform.position.x, go.transform.position.y, goHurdlePos.transform.position.z);
					go.SetActive(true);
					go.transform.rotation = road.transform.rotation;

					HurdleInfo hInfo = go.GetComponent<HurdleInfo>();
					hInfo.m_parentRoad = road;

					m_hurdles.Add(go);
					list.RemoveAt(0);
				}
			}
		}

		// Lamp posts switch sides at each rotating road.
		if (IsRotatingType(rdInfo.m_type))
		{
			m_currentLampPostType = (m_currentLampPostType == m_leftLampPostType) ? m_rightLampPostType : m_leftLampPostType;
		}

		for (int nIndex = 0; nIndex < rdInfo.m_lampPositions.Length; nIndex++)
		{
			ArrayList list = (ArrayList)m_hurdlesNotInGame[(int)m_currentLampPostType];
			if (list.Count > 0)
			{
				GameObject goHurdlePos = rdInfo.m_lampPositions[nIndex];
				GameObject go = (GameObject)list[0];
				go.transform.position = new Vector3(goHurdlePos.transform.position.x, go.transform.position.y, goHurdlePos.transform.position.z);
				go.SetActive(true);
				go.transform.rotation = road.transform.rotation;

				HurdleInfo hInfo = go.GetComponent<HurdleInfo>();
				hInfo.m_parentRoad = road;

				m_hurdles.Add(go);
				list.RemoveAt(0);
			}
		}
		// Branch roads and the environment separator are dressed here too, so they also count
		// toward m_changeEnvironmentAfterTiles.
		m_currentEnvTileCounter++;
	}

	/// <summary>
	/// Appends one environment separator road after the last main road, using a random exit of that
	/// road. It does nothing when the separator pool is empty.
	/// </summary>
	private void AddEnvRoadChanger()
	{
		RoadType type = m_roadsEnvSeperators[0];
		ArrayList list = (ArrayList)m_roadsNotInGame[(int)type];
		if (list.Count > 0)
		{
			GameObject go = (GameObject)list[0];
			GameObject lastRoad = (GameObject)m_roads[m_roads.Count - 1];
			RoadInfo rdInfo = lastRoad.GetComponent("RoadInfo") as RoadInfo;
			Direction dir = rdInfo.m_exit[TGUnityUtilities.RandomNumber(0, rdInfo.m_exit.Length - 1)];

			PlaceRoad(go, lastRoad, dir);

			go.SetActive(true);
			m_roadIndex++;
			go.name = "Road " + m_roadIndex;
			m_roads.Add(go);
			m_typesInserted.Add((int)go.GetComponent<RoadInfo>().m_type);
			list.RemoveAt(0);

		}
	}
	/// <summary>
	/// Adds at most one main road per call, and only while the track is shorter than
	/// m_numberOfRoadsToBeLoadedAtAnyTime and no branches are pending. If the new road is a T type,
	/// it also builds one road on each branch: the first on the west side of the T, the second on
	/// the east side.
	/// </summary>
	private void AddRoadsIfRequired()
	{
		if ((m_roads.Count < m_numberOfRoadsToBeLoadedAtAnyTime) && (m_roadsLeft.Count == 0) && (m_roadsRight.Count == 0))
		{
			RoadType nextType = GetNextPossibleRoadType();

			ArrayList list = (ArrayList)m_roadsNotInGame[(int)nextType];
			if (list.Count > 0)
			{
				GameObject go = (GameObject)list[0];

				if (m_roads.Count > 0)
				{
					GameObject lastRoad = (GameObject)m_roads[m_roads.Count - 1];
					RoadInfo rdInfo = lastRoad.GetComponent("RoadInfo") as RoadInfo;
					Direction dir = rdInfo.m_exit[TGUnityUtilities.RandomNumber(0, rdInfo.m_exit.Length - 1)];
					PlaceRoad(go, lastRoad, dir);
				}
				else
				{
					go.transform.rotation = Quaternion.identity;
					go.transform.position = new Vector3(0, 0, 0);
				}

				go.SetActive(true);
				m_roadIndex++;
				go.name = "Road " + m_roadIndex;
				m_roads.Add(go);
				list.RemoveAt(0);
				m_typesInserted.Add((int)nextType);

				if (IsTType(nextType))
				{
					// The loop keeps asking for types until a type with a pooled road comes up.
					// Each attempt also advances m_sequenceIndexer.
					while (m_roadsLeft.Count < 1)
					{
						nextType = GetNextPossibleRoadType();
						list = (ArrayList)m_roadsNotInGame[(int)nextType];
						if (list.Count > 0)
						{
							GameObject goLeft = (GameObject)list[0];
							if (m_roadsLeft.Count > 0)
							{
								GameObject lastRoad = (GameObject)m_roadsLeft[m_roadsLeft.Count - 1];
								RoadInfo rdInfo = lastRoad.GetComponent("RoadInfo") as RoadInfo;
								Direction dir = rdInfo.m_exit[TGUnityUtilities.RandomNumber(0, rdInfo.m_exit.Length - 1)];
								PlaceRoad(goLeft, lastRoad, dir);
							}
							else
							{
								PlaceRoad(goLeft, go, Direction.kWest);
							}
							goLeft.SetActive(true);
							m_roadIndex++;
							goLeft.name = "Road " + m_roadIndex;
							m_roadsLeft.Add(goLeft);
							list.RemoveAt(0);
							m_typesInsertedLeft.Add(nextType);
						}
					}

					while (m_roadsRight.Count < 1)
					{
						nextType = GetNextPossibleRoadType();
						list = (ArrayList)m_roadsNotInGame[(int)nextType];
						if (list.Count > 0)
						{
							GameObject goRight = (GameObject)list[0];
							if (m_roadsRight.Count > 0)
							{
								GameObject lastRoad = (GameObject)m_roadsRight[m_roadsRight.Count - 1];
								RoadInfo rdInfo = lastRoad.GetComponent("RoadInfo") as RoadInfo;
								Direction dir = rdInfo.m_exit[TGUnityUtilities.RandomNumber(0, rdInfo.m_exit.Length - 1)];
								PlaceRoad(goRight, lastRoad, dir);
							}
							else
							{
								PlaceRoad(goRight, go, Direction.kEast);
							}
							goRight.SetActive(true);
							m_roadIndex++;
							goRight.name = "Road " + m_roadIndex;
							m_roadsRight.Add(goRight);
							list.RemoveAt(0);
							m_typesInsertedRight.Add(nextType);
						}
					}
				}
			}
		}
	}

	private bool IsRotatingType(RoadType type)
	{
		bool bIsRotatingType = false;
		for (int nIndex = 0; nIndex < m_roadsRotating.Length; nIndex++)
		{
			if (type == m_roadsRotating[nIndex])
			{
				bIsRotatingType = true;
				break;
			}
		}

		return bIsRotatingType;
	}

	private bool IsTType(RoadType type)
	{
		bool bIsTType = false;
		for (int nIndex = 0; nIndex < m_roadsTShapes.Length; nIndex++)
		{
			if (type == m_roadsTShapes[nIndex])
			{
				bIsTType = true;
				break;
			}
		}

		return bIsTType;
	}

	private bool IsStraightType(RoadType type)
	{
		bool bIsStraightType = false;
		for (int nIndex = 0; nIndex < m_roadsStraights.Length; nIndex++)
		{
			if (type == m_roadsStraights[nIndex])
			{
				bIsStraightType = true;
				break;
			}
		}

		return bIsStraightType;
	}

	/// <summary>
	/// Chooses the next road type. It uses the scripted sequence first. After that, a rotating road
	/// is always followed by the environment's first road type. Otherwise the type is a random pick
	/// from the environment's list, but a non-straight pick falls back to the first type when it
	/// already appears twice or more among the tracked roads.
	/// </summary>
	private RoadType GetNextPossibleRoadType()
	{
		RoadType type = RoadType.kType1;

		if (m_envType == EnvType.kEnvType1)
		{
			type = m_env1Roads[0];
		}
		else if (m_envType == EnvType.kEnvType2)
		{
			type = m_env2Roads[0];
		}
		else if (m_envType == EnvType.kEnvType3)
		{
			type = m_env3Roads[0];
		}
		else if (m_envType == EnvType.kEnvType4)
		{
			type = m_env4Roads[0];
		}
		else if (m_envType == EnvType.kEnvType5)
		{
			type = m_env5Roads[0];
		}

		m_sequenceIndexer++;
		if (m_sequenceIndexer < m_sequences.Count)
		{
			// The sequence has priority even over the current environment. Once its entries run
			// out, selection no longer depends on it.
			type = (RoadType)((int)m_sequences[m_sequenceIndexer]);
		}
		else if (m_roads.Count > 0)
		{
			GameObject goRoad = (GameObject)m_roads[m_roads.Count - 1];
			RoadInfo rdInfo = goRoad.GetComponent("RoadInfo") as RoadInfo;

			if (IsRotatingType(rdInfo.m_type))
			{
				if (m_envType == EnvType.kEnvType1)
				{
					type = m_env1Roads[0];
				}
				if (m_envType == EnvType.kEnvType2)
				{
					type = m_env2Roads[0];
				}
				if (m_envType == EnvType.kEnvType3)
				{
					type = m_env3Roads[0];
				}
				if (m_envType == EnvType.kEnvType4)
				{
					type = m_env4Roads[0];
				}
				if (m_envType == EnvType.kEnvType5)
				{
					type = m_env5Roads[0];
				}

				return type;
			}

			if (m_envType == EnvType.kEnvType1)
			{
				type = m_env1Roads[TGUnityUtilities.RandomNumber(0, m_env1Roads.Length - 1)];
			}
			else if (m_envType == EnvType.kEnvType2)
			{
				type = m_env2Roads[TGUnityUtilities.RandomNumber(0, m_env2Roads.Length - 1)];
			}
			else if (m_envType == EnvType.kEnvType3)
			{
				type = m_env3Roads[TGUnityUtilities.RandomNumber(0, m_env3Roads.Length - 1)];
			}
			else if (m_envType == EnvType.kEnvType4)
			{
				type = m_env4Roads[TGUnityUtilities.RandomNumber(0, m_env4Roads.Length - 1)];
			}
			else if (m_envType == EnvType.kEnvType5)
			{
				type = m_env5Roads[TGUnityUtilities.RandomNumber(0, m_env5Roads.Length - 1)];
			}

			// Counts how often the candidate is already in use. Rotating roads and T shapes count
			// against each other. For example, a T candidate with one matching T and one rotating
			// road already placed reaches 2 and is replaced.
			int nTypeCount = 0;
			for (int nIndex = 0; nIndex < m_typesInserted.Count; nIndex++)
			{
				if (type == (RoadType)((int)m_typesInserted[nIndex]))
				{
					nTypeCount++;
				}
				else if (IsRotatingType(type) && IsTType((RoadType)((int)m_typesInserted[nIndex])))
				{
					nTypeCount++;
				}
				else if (IsTType(type) && IsRotatingType((RoadType)((int)m_typesInserted[nIndex])))
				{
					nTypeCount++;
				}

			}
			for (int nIndex = 0; nIndex < m_typesInsertedLeft.Count; nIndex++)
			{
				if (type == (RoadType)((int)m_typesInsertedLeft[nIndex]))
				{
					nTypeCount++;
				}
				else if (IsRotatingType(type) && IsTType((RoadType)((int)m_typesInsertedLeft[nIndex])))
				{
					nTypeCount++;
				}
				else if (IsTType(type) && IsRotatingType((RoadType)((int)m_typesInsertedLeft[nIndex])))
				{
					nTypeCount++;
				}
			}
			for (int nIndex = 0; nIndex < m_typesInsertedRight.Count; nIndex++)
			{
				if (type == (RoadType)((int)m_typesInsertedRight[nIndex]))
				{
					nTypeCount++;
				}
				else if (IsRotatingType(type) && IsTType((RoadType)((int)m_typesInsertedRight[nIndex])))
				{
					nTypeCount++;
				}
				else if (IsTType(type) && IsRotatingType((RoadType)((int)m_typesInsertedRight[nIndex])))
				{
					nTypeCount++;
				}
			}
			if ((false == IsStraightType(type)) && nTypeCount >= 2)
			{
				if (m_envType == EnvType.kEnvType1)
				{
					type = m_env1Roads[0];
				}
				if (m_envType == EnvType.kEnvType2)
				{
					type = m_env2Roads[0];
				}
				if (m_envType == EnvType.kEnvType3)
				{
					type = m_env3Roads[0];
				}
				if (m_envType == EnvType.kEnvType4)
				{
					type = m_env4Roads[0];
				}
				if (m_envType == EnvType.kEnvType5)
				{
					type = m_env5Roads[0];
				}
			}
		}
		return type;
	}

	/// <summary>
	/// Mobile platforms read only the first touch, and other platforms use the left mouse button.
	/// Canceled touches are handled only on mobile.
	/// </summary>
	private void HandleTouchActions()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
		{
			// touch
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				TouchDownAt(Input.GetTouch(0).position);
			}

			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				TouchUpAt(Input.GetTouch(0).position);
			}

			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Canceled)
			{
				TouchCanceled(Input.GetTouch(0).position);
			}
		}
		else
		{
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

	/// <summary>
	/// Raycasts up to 1000 units from the camera. Only objects tagged Button are pressed, and the
	/// click sound plays only when sound is enabled.
	/// </summary>
	private void TouchDownAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);

		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 1000))
		{
			if (hit.transform.tag == "Button")
			{
				ButtonState btnState = hit.transform.GetComponent<ButtonState>();
				btnState.TouchDown();
				if (SoundManager.IsSoundEnabled())
				{
					AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
				}
			}
		}
	}

	/// <summary>
	/// Acts only when the released-over button still reports m_bPressed, which TouchDownAt set. The
	/// action is chosen by the button's GameObject name, so renaming a button in the scene breaks
	/// its action. After every release, all buttons are reset to the up state, whether or not a
	/// button was hit.
	/// </summary>
	private void TouchUpAt(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);

		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 1000))
		{
			if (hit.transform.tag == "Button")
			{
				ButtonState btnState = hit.transform.GetComponent<ButtonState>();
				if (btnState.m_bPressed)
				{
					if (hit.transform.name == "PauseButton")
					{
						m_bPause = true;
						m_playerControl1.Pause(true);
						Instantiate(m_pauseScreenPrefab, m_pauseScreenPrefab.transform.position, m_pauseScreenPrefab.transform.rotation);
					}
					else if (hit.transform.name == "PlayButton")
					{
						EnableButtons(false);
						// The camera is reset on the next Invoke tick, and the player starts a
						// second later.
						Invoke("MakePlayerReady", 1.0f);
						Invoke("ResetCameraFollow", 0.0f);
					}
					else if (hit.transform.name == "NextCharButton")
					{
						// Character selection wraps at both ends: with 3 characters, Next from 2
						// goes to 0 and Prev from 0 goes to 2. The choice is saved at once so
						// Awake restores it later.
						int nPlayerType = PreviewLabs.PlayerPrefs.GetInt("PlayerType", 0);
						nPlayerType++;
						if (nPlayerType >= m_characters.Length)
						{
							nPlayerType = 0;
						}

						for (int nCount = 0; nCount < m_characters.Length; nCount++)
						{
							m_characters[nCount].SetActive(false);
						}
						PreviewLabs.PlayerPrefs.SetInt("PlayerType", nPlayerType);
						PreviewLabs.PlayerPrefs.Flush();

						m_player1 = m_characters[nPlayerType];
						m_player1.SetActive(true);
						m_playerControl1 = m_player1.GetComponent<PlayerControl>();
					}
					else if (hit.transform.name == "PrevCharButton")
					{
						int nPlayerType = PreviewLabs.PlayerPrefs.GetInt("PlayerType", 0);
						nPlayerType--;
						if (nPlayerType < 0)
						{
							nPlayerType = (m_characters.Length - 1);
						}

						for (int nCount = 0; nCount < m_characters.Length; nCount++)
						{
							m_characters[nCount].SetActive(false);
						}
						PreviewLabs.PlayerPrefs.SetInt("PlayerType", nPlayerType);
						PreviewLabs.PlayerPrefs.Flush();

						m_player1 = m_characters[nPlayerType];
						m_player1.SetActive(true);
						m_playerControl1 = m_player1.GetComponent<PlayerControl>();
					}
					else if (hit.transform.name == "HitButton")
					{
						m_playerControl1.SetHitAction();
					}

					else if (hit.transform.name == "StatsButton")
					{
						//Set ShowReplay to 0 so the Replay arrows are NOT enabled.
						PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 0);
						PreviewLabs.PlayerPrefs.Flush();

						Application.LoadLevel("Leaderboard");
					}
					else if (hit.transform.name == "StoreButton")
					{
						PreviewLabs.PlayerPrefs.SetString("BackScene", "GamePlay");
						PreviewLabs.PlayerPrefs.Flush();
						Application.LoadLevel("Store");
					}
					else if (hit.transform.name == "AchievementsButton")
					{
						PreviewLabs.PlayerPrefs.SetString("BackScene", "GamePlay");
						PreviewLabs.PlayerPrefs.Flush();
						Application.LoadLevel("Achievements");
					}
				}
			}
		}

		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int nIndex = 0; nIndex < buttons.Length; nIndex++)
		{
			ButtonState btn = buttons[nIndex].GetComponent<ButtonState>();
			if (btn != null)
			{
				btn.TouchUp();
			}
		}
	}

	/// <summary>
	/// Resets every button without firing an action, so a canceled touch cannot leave a button
	/// pressed.
	/// </summary>
	private void TouchCanceled(Vector3 position)
	{
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for (int nIndex = 0; nIndex < buttons.Length; nIndex++)
		{
			ButtonState btn = buttons[nIndex].GetComponent<ButtonState>();
			if (btn != null)
			{
				btn.TouchUp();
			}
		}
	}

	public string GetAsString()
	{
		return "";
	}

	public void ContinueFromPausedState()
	{
		m_playerControl1.Pause(false);
		m_bPause = false;
	}

	/// <summary>
	/// Plays or stops the AudioSource on this object to match the current sound setting.
	/// </summary>
	public void WorkOnBackgroundSounds()
	{
		if (SoundManager.IsSoundEnabled())
		{
			audio.Play();
		}
		else
		{
			audio.Stop();
		}
	}

	public void OnApplicationQuit()
	{
		Utilities.EndSessionLog();
	}

	/// <summary>
	/// Resolves a T junction. A value of 1 returns the roads in m_roadsRight to their pools and
	/// appends the m_roadsLeft roads to the main track and its type list. A value of 2 does the
	/// opposite. Any other value leaves both branches in place but still clears their type lists,
	/// and new roads are added only after both branch lists are empty.
	/// </summary>
	public void TShapeTurnAreaArrivedTurning(int turnDirection)
	{
		if (turnDirection == 1)//right
		{
			while (m_roadsRight.Count > 0)
			{
				GameObject rightRoad = (GameObject)m_roadsRight[0];
				ArrayList list = (ArrayList)m_roadsNotInGame[(int)rightRoad.GetComponent<RoadInfo>().m_type];
				rightRoad.SetActive(false);
				list.Add(rightRoad);
				m_roadsRight.RemoveAt(0);
			}
			while (m_roadsLeft.Count > 0)
			{
				GameObject leftRoad = (GameObject)m_roadsLeft[0];
				m_typesInserted.Add((int)leftRoad.GetComponent<RoadInfo>().m_type);
				m_roads.Add(leftRoad);
				m_roadsLeft.RemoveAt(0);
			}
		}
		if (turnDirection == 2)
		{
			while (m_roadsLeft.Count > 0)
			{
				GameObject leftRoad = (GameObject)m_roadsLeft[0];
				ArrayList list = (ArrayList)m_roadsNotInGame[(int)leftRoad.GetComponent<RoadInfo>().m_type];
				leftRoad.SetActive(false);
				list.Add(leftRoad);
				m_roadsLeft.RemoveAt(0);
			}
			while (m_roadsRight.Count > 0)
			{
				GameObject rightRoad = (GameObject)m_roadsRight[0];
				m_typesInserted.Add((int)rightRoad.GetComponent<RoadInfo>().m_type);
				m_roads.Add(rightRoad);
				m_roadsRight.RemoveAt(0);
			}
		}

		m_typesInsertedLeft.Clear();
		m_typesInsertedRight.Clear();
	}

	public void AddGoldCoin(int nCoins)
	{
		m_goldCoinsCollected += nCoins;
		m_goldCoinsTM.text = "" + m_goldCoinsCollected;
	}

	public int GetGoldCoinsCollected()
	{
		return m_goldCoinsCollected;
	}

	/// <summary>
	/// The ad is shown only while the player is not yet running and only once per application run.
	/// </summary>
	public void OnCustomFullScreenAdsAvailableFromTGCustomAds()
	{
		if(m_playerControl1.m_bReady)
			return;		

		if (m_bFullScreenAdsShown)
			return;		

		if (m_customAds != null)
		{
			m_bFullScreenAdsShown = true;
			m_customAds.ShowInterstitial();
		}
	}

	/// <summary>
	/// Pauses Update while the full-screen ad is on screen.
	/// </summary>
	public void OnCustomCustomFullScreenAdsStartedFromTGCustomAds()
	{
		m_bPause = true;
	}

	public void OnCustomCustomFullScreenAdsClosedFromTGCustomAds()
	{
		if (m_loadPercentage >= 100.0f)		// While loading, InitializeScene unpauses.
			m_bPause = false;
		Debug.Log("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
	}

}
