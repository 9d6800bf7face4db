/*
 * Drives the player of an endless runner. FixedUpdate moves a CharacterController forward along
 * its local z axis, with tilt steering and gravity, and drags a follower object along. Update
 * counts down the slide, flight, fast run, magnet and score multiplier timers, adds to the score
 * and reads swipes, which set the Animator integer RunningState (1 run, 3 slide, 4 jump, 5 fall
 * over an edge, 6 fall, 7 fly, 10 hit). Trigger and collider contacts either grant a power,
 * collect a coin, or end the run by setting m_bGameOver and scheduling ShowGameOver, which saves
 * the scores once. Neither update loop does anything until SetReady sets m_bReady, and Pause stops
 * both.
 */
using System;
using System.Collections;
using UnityEngine;
using PreviewLabs;


public class PlayerControl : MonoBehaviour
{

	/// <summary>
	/// Forward speed in units per second. Update raises it by one every m_durationToIncreaseSpeed
	/// seconds up to m_maxSpeed, and SetSpeedVariables copies it into m_moveDirectionDefault.z.
	/// </summary>
	public float m_speed					= 17f;
	/// <summary>
	/// Divisor for the animator speed. At the default 17, 17/7 ≈ 2.43, which m_maxAnimatorSpeed
	/// clamps to 2.0.
	/// </summary>
	public float m_minSpeed					= 7f;
	public float m_maxSpeed					= 30f;
	public float m_maxAnimatorSpeed			= 2.0f;		
	
	/// <summary>
	/// Longest time in seconds between touch down and a move for the move to count as a swipe.
	/// </summary>
	public float m_swipeSensitivity			= 0.4f;
	/// <summary>
	/// Length of a slide in seconds, copied into m_slideTimeLeft.
	/// </summary>
	public float m_slidingSensitivity		= 1.0f;
	/// <summary>
	/// Upward speed given by a jump. Half of it is used as the small hop when the player falls.
	/// </summary>
	public float m_jumpSpeed 				= 3.5f;
	
	public TextMesh	m_scoreTextMesh;
	
	
	#region PRIVATE_VARIABLES
	CharacterController 	m_controller;	
	GameController			m_gameController;			

	/// <summary>
	/// Taken off the vertical speed each physics step while not flying. A 3.5 jump reaches its peak
	/// after about 3.5 / 9 ≈ 0.39 s.
	/// </summary>
	float 		m_gravity 					= 9.0f;

	/// <summary>
	/// Velocity in the player's local space. z is forward speed and is set to 0 once the run ends,
	/// x is tilt steering, and y carries the previous step's vertical speed.
	/// </summary>
	Vector3 	m_moveDirectionDefault	 	= new Vector3(0.0f, 0.0f, 1.0f);	
    /// <summary>
    /// World-space velocity passed to Move. Its y persists between physics steps, and that is where
    /// jumps, hops and gravity add up.
    /// </summary>
    Vector3 	m_moveDirection 			= Vector3.zero;
	Animator 	m_animator;

		
	/// <summary>
	/// Screen position where the current swipe started.
	/// </summary>
	Vector3 	m_swipeStartPosition		= Vector3.zero;
	
	/// <summary>
	/// Used only on non-touch platforms. While the mouse button is held, each frame is treated as a
	/// touch move.
	/// </summary>
	bool 		m_bTrackMouse				= false;
	float 		m_swipeStartTime			= 0.0f;
	
	Transform 	m_transform;
	
	// For detecting the swipe turn direction.
	bool		m_bSwipeLeftAndRightEnabled = false;
	/// <summary>
	/// Pending turn: 0 for none, 1 for left (the finger moved toward smaller x) and 2 for right.
	/// ApplyRotation consumes it.
	/// </summary>
	int		 	m_swipeDirection			= 0;
	/// <summary>
	/// ApplyRotation accepts a pending direction only within 0.8 s of this time. This lets a swipe
	/// made just before a turn area still count.
	/// </summary>
	float 		m_swipeTime					= 0.0f;		
	
	/// <summary>
	/// Fractional running score. m_lastScoreUpdate holds the integer last shown, and that shown
	/// value is what ShowGameOver saves.
	/// </summary>
	float		m_score						= 0.0f;
	int			m_lastScoreUpdate	 	    = 0;
	/// <summary>
	/// The first display refresh comes after 0.5 s. Every later one comes 0.2 s after the last.
	/// </summary>
	float 		m_scoreUpdateTimeOut     	= 0.5f;
		
	/// <summary>
	/// True while inside a TShapeTurnArea, so ApplyRotation reports the chosen direction to
	/// GameController.
	/// </summary>
	bool		m_bTShapeTurn			 	= false;		
	
			
	/// <summary>
	/// Pool of idle power bars. Each active power takes the first one and puts it back at the end
	/// when it expires.
	/// </summary>
	ArrayList	m_powerBarsNotInGame		= new ArrayList();
	ArrayList 	m_powerBars 				= new ArrayList();
	
	/// <summary>
	/// Magnet length in seconds, set from the purchase level by IntializeBasedOnPurchases.
	/// </summary>
	float 		m_durationOfMagneticPower 	= 10.0f;
	float 		m_initialMagneticPowerDuration = 20.0f;
	
	public  bool	m_bReady			 	= false;
	public  PlayerSwipeAction	m_action;
	public	GameObject	m_goldCoinAnimateTarget;
	
	/// <summary>
	/// Coins being pulled toward the player by the magnet. On arrival they move to
	/// m_goldCoinsMoveAway.
	/// </summary>
	ArrayList			m_goldCoinsToAttract	= new ArrayList();
	/// <summary>
	/// Coins flying toward m_goldCoinAnimateTarget. Each one is deactivated when it gets within 0.1
	/// units of its destination.
	/// </summary>
	ArrayList			m_goldCoinsMoveAway		= new ArrayList();
	/// <summary>
	/// Scratch vector reused for the push given to knocked-over barricades.
	/// </summary>
	Vector3 			forceVector 			= new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Rotation saved when a slide starts. SetRunningState and SetJumpingState restore it when
	/// m_bRotationNeedsToRestore is true.
	/// </summary>
	Quaternion 			m_rotationBeforeAnimation 	= Quaternion.identity;

	
	float				m_initialFlyingDuration   	= 7.0f;
	float 				m_flyingDuration		  	= 7.0f;			// Period till which the player will be flying.
	
	float				m_initialFastRunDuration	= 7.0f;
	/// <summary>
	/// Fast run length. It is used both to start m_fastRunTimeLeft and as the denominator of the
	/// bar's fill.
	/// </summary>
	float 				m_fastRunDuration			= 10.0f;		// Period till which the player will have power of fast run.
																	

	float 				m_scoreMultiplierPowerDuration 	= 10.0f;
	
	float 				m_durationToIncreaseSpeed			= 20.0f;
	
	float 				m_scoreMultiplier					= 1.0f;
	/// <summary>
	/// Feeds the score rate. It starts equal to m_speed and rises by one with it, but it has no
	/// cap.
	/// </summary>
	float 				m_speedMultiplier					= 1.0f;
	
	/// <summary>
	/// Coins credited per pickup: purchase level + 1.
	/// </summary>
	int 				m_nCoinValue						= 1;
	/// <summary>
	/// Set to 2.0 while the score multiplier power is active, otherwise 1.0.
	/// </summary>
	float 				m_scoreMultiplierPower 				= 1.0f;
	/// <summary>
	/// Forward speed while fast run is active.
	/// </summary>
	float 				m_fullSpeedOnPower					= 20.0f;
	/// <summary>
	/// During the last 2 s of fast run, SetSpeedVariables restores normal speed and swipes are read
	/// again.
	/// </summary>
	float 				m_minimumToEnableSpeedVariablesWhenFastRun = 2.0f;

	public GameObject	m_jet;

	/// <summary>
	/// These timers keep falling below zero after they expire. The code tests them against 0, which
	/// means "inactive".
	/// </summary>
	private	float   	m_flyingTimeLeft  				= 0.0f;
	private	float   	m_fastRunTimeLeft 				= 0.0f;
	private	float   	m_scoreMultiplierPowerTimeLeft 	= 0.0f;
	
	private	float 		m_slideTimeLeft					= 0.0f;
	
	private	float		m_timeToIncreaseSpeed			= 0.0f;
	
	private	float		m_timeMagneticPower				= 0.0f;
	
	/// <summary>
	/// The bar currently shown for each power, or null when the power is off or the pool was empty.
	/// </summary>
	private PowerBar 	m_flyingPowerBar				= null;
	private PowerBar 	m_magnetPowerBar				= null;
	private PowerBar	m_scoreMultiplierBar			= null;
	private PowerBar	m_fastRunPowerBar				= null;
	

	
	private	bool 		m_bEnableMagneticPower			= false;	
	private	bool 		m_bGameOver						= false;
	private	bool 		m_bGameOverShown				= false;
	private bool 		m_bRotationNeedsToRestore		= false;
	
	/// <summary>
	/// Set by a jump, so the landing sound plays once per jump.
	/// </summary>
	private bool		m_bJumpedForPlayingSound		= false;

	private int 		m_nFlyingPowersCollected		= 0;
	private int 		m_nMagnetPowersCollected		= 0;	
	
	private bool		m_bScoreMultiplierPowerEnabled	= false;
	private	bool		m_bEnableFastRun				= false;
	
	private	bool 		m_bPause						= false;
	/// <summary>
	/// The zombie whose kick range the player is in. It is told when the player hits back.
	/// </summary>
	private ZombieController m_currentZombieController	= null;
	private	bool 		m_bDead							= false;
	#endregion


	#region CACHED_REFERENCES

	public 		AudioClip	m_hitWallAudioClip;
	public 		AudioClip	m_hitCycleAudioClip;
	public 		AudioClip	m_hitTrafficConesAudioClip;
	public 		AudioClip	m_hitJumpAudioClip;
	public 		AudioClip	m_hitSlideAudioClip;
	public 		AudioClip	m_goldCoinAudioClip;
	public 		AudioClip	m_turnAudioClip;
	public 		AudioClip	m_jumpSteppedAudioClip;
	public 		AudioClip	m_powerPickupAudioClip;
	public		AudioClip	m_zombieShoutAudioClip;
	
	#endregion
	
	/// <summary>
	/// Child trigger, enabled by SetReady. Its MagneticPowerTrigger is also told to turn obstacles
	/// into triggers while flying or running fast.
	/// </summary>
	public GameObject		m_magneticPowerTrigger;
	public PowerBar[]	m_powerBarsLoaded;
	public GameObject	m_playerBody;
	
	public GameObject	m_follower;
	/// <summary>
	/// The follower keeps its starting height and copies only the player's x, z and rotation.
	/// </summary>
	Vector3				m_followerPosition		= Vector3.zero;
	
	/// <summary>
	/// The purchase levels are applied first, so the durations and coin value are known before
	/// play. SetSpeedVariables needs m_animator, so it must come after GetComponent.
	/// </summary>
	void Start()
	{
		m_followerPosition	= m_follower.transform.position;
		
		IntializeBasedOnPurchases();
		
		m_gameController	= GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		
		m_speedMultiplier	= m_speed;
		
		m_controller 		= GetComponent<CharacterController>();
		m_animator 			= GetComponent<Animator>();
		m_transform 		= transform;
		
		if(m_jet != null)
		{
			m_jet.SetActive(false);
		}		
		
		m_magneticPowerTrigger.SetActive(false);
	
		SetSpeedVariables();
		
		// Every preloaded bar starts hidden and goes into the idle pool.
		for(int i = 0; i < m_powerBarsLoaded.Length; i++)
		{
			PowerBar powerBar = m_powerBarsLoaded[i];
			powerBar.gameObject.SetActive(false);
			m_powerBarsNotInGame.Add(powerBar);
		}
			
		
		m_timeToIncreaseSpeed	= m_durationToIncreaseSpeed;
	}
	
	#region INTIALIZE
	/// <summary>
	/// Turns each purchased upgrade level (0–5) into a gameplay value. A level outside 0–5 leaves
	/// the field at its default.
	/// </summary>
	private void IntializeBasedOnPurchases()
	{
		Purchase purchse = Purchases.Instance.GetFillFlyingPowerPurchase(0);
		switch(purchse.m_currentLevel)
		{
			case 0:
				m_flyingDuration = m_initialFlyingDuration;
				break;
			case 1:
				// Durations grow by 25, 50, 75, 100 or 200 percent. Flying at level 2 lasts 7 +
				// 7·50/100 = 10.5 s, and at level 5 it lasts 7 + 14 = 21 s.
				m_flyingDuration = m_initialFlyingDuration + (m_initialFlyingDuration * 25) / 100;
				break;
			case 2:
				m_flyingDuration = m_initialFlyingDuration + (m_initialFlyingDuration * 50) / 100;
				break;
			case 3:
				m_flyingDuration = m_initialFlyingDuration + (m_initialFlyingDuration * 75) / 100;
				break;
			case 4:
				m_flyingDuration = m_initialFlyingDuration + (m_initialFlyingDuration * 100) / 100;
				break;				
			case 5:
				m_flyingDuration = m_initialFlyingDuration + (m_initialFlyingDuration * 200) / 100;
				break;									
		}

		purchse = Purchases.Instance.GetFillMagnetPowerPurchase(0);
		switch(purchse.m_currentLevel)
		{
			case 0:
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration;
				break;
			case 1:
				// With the 20 s base, the magnet lasts 25, 30, 35, 40 or 60 s for levels 1 to 5.
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration + (m_initialMagneticPowerDuration * 25) / 100;
				break;
			case 2:
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration + (m_initialMagneticPowerDuration * 50) / 100;
				break;
			case 3:
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration + (m_initialMagneticPowerDuration * 75) / 100;
				break;
			case 4:
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration + (m_initialMagneticPowerDuration * 100) / 100;
				break;				
			case 5:
				m_durationOfMagneticPower 	= m_initialMagneticPowerDuration + (m_initialMagneticPowerDuration * 200) / 100;
				break;									
		}
		
		purchse = Purchases.Instance.GetFillCoinsMultiplierPurchase(0);
		switch(purchse.m_currentLevel)
		{
			case 0:
				m_nCoinValue = 1;
				break;			
			case 1:
				m_nCoinValue = 2;
				break;
			case 2:
				m_nCoinValue = 3;
				break;
			case 3:
				m_nCoinValue = 4;
				break;
			case 4:
				m_nCoinValue = 5;
				break;
			case 5:
				m_nCoinValue = 6;
				break;
		}
		
		purchse = Purchases.Instance.GetFillScoreMultiplierPurchase(0);
		switch(purchse.m_currentLevel)
		{
			case 0:
				m_scoreMultiplier = 1.0f;
				break;
			case 1:
				m_scoreMultiplier = 2.0f;
				break;
			case 2:
				m_scoreMultiplier = 3.0f;
				break;
			case 3:
				m_scoreMultiplier = 4.0f;
				break;					
			case 4:
				m_scoreMultiplier = 5.0f;
				break;								
			case 5:
				m_scoreMultiplier = 6.0f;
				break;																	
		}
		
	}
	#endregion

	#region HELPERS
	/// <summary>
	/// Does nothing while more than 2 s of fast run remain, so the fast run speed of 20 is not
	/// overwritten. At m_speed 10 the animator speed becomes 10/7 ≈ 1.43 and forward speed becomes
	/// 10.
	/// </summary>
	void SetSpeedVariables()
	{
		if(m_fastRunTimeLeft <= m_minimumToEnableSpeedVariablesWhenFastRun && !m_bGameOver)
		{
			float 	scale 		= m_speed/m_minSpeed;		// Later animator speed will be 1 so need to adjust the variable.
			
			
			if(scale > m_maxAnimatorSpeed)
			{
				scale = m_maxAnimatorSpeed;
			}
			m_animator.speed 				= scale;
			m_moveDirectionDefault.z 		= m_speed;
		}
	}
	
	/// <summary>
	/// Plays the hit animation (state 10) for 0.55 s and then returns to running. A Zombie touched
	/// while in state 10 is killed instead of ending the run.
	/// </summary>
	public void SetHitAction()
	{
		if(m_bPause || m_bGameOver)
		{
			return;
		}
		
		m_animator.SetInteger("RunningState", 10);
		Invoke("GoToRunningState", 0.55f);
		if(m_currentZombieController != null)
		{
			m_currentZombieController.SetPlayerHitBack();
		}
	}
	
	/// <summary>
	/// Runs through Invoke. It skips the reset after game over, so the fall animation is not
	/// replaced by running.
	/// </summary>
	void GoToRunningState()
	{
		if(m_bGameOver)
		{
			return;
		}
		
		m_animator.SetInteger("RunningState", 1);
	}
	#endregion
	
	
	/// <summary>
	/// Timers tick first, so each expiry check below sees this frame's values.
	/// </summary>
	void Update()
	{
		if(!m_bReady || m_bPause || m_bGameOver)
		{
			return;
		}
		
		m_slideTimeLeft 				-= Time.deltaTime;
		m_flyingTimeLeft 				-= Time.deltaTime;
		m_fastRunTimeLeft 				-= Time.deltaTime;
		
		m_timeToIncreaseSpeed			-= Time.deltaTime; 
		m_scoreMultiplierPowerTimeLeft	-= Time.deltaTime;
		
		// Every 20 s the speed goes up by one. From 17 it reaches the cap of 30 after 13
		// increases, or 260 s.
		if(m_timeToIncreaseSpeed < 0)
		{
			m_timeToIncreaseSpeed						= m_durationToIncreaseSpeed;
			m_speedMultiplier++;
			
			m_speed++;
			
			if(m_speed > m_maxSpeed)
			{
				m_speed = m_maxSpeed;
			}
			
			SetSpeedVariables();
			
		}
		
		if(m_bScoreMultiplierPowerEnabled)
		{
			if(m_scoreMultiplierBar != null)
			{
				// Bar fill is the fraction left, as a percentage. For example, 4 s left of 10
				// gives 40.
				m_scoreMultiplierBar.SetFillPercentage((m_scoreMultiplierPowerTimeLeft/m_scoreMultiplierPowerDuration) * 100.0f);
			}
			
			if(m_scoreMultiplierPowerTimeLeft < 0)
			{
				m_bScoreMultiplierPowerEnabled	= false;
				m_scoreMultiplierPower			= 1.0f;
				Remove2XScoreMultiplierPowerBar();
			}
		}
	
		
		if(m_bEnableFastRun)
		{
			// When fast run ends, the negative timer lets SetSpeedVariables restore normal speed.
			// Obstacles then become solid again.
			if(m_fastRunTimeLeft < 0)
			{
				m_bEnableFastRun			= false;
				SetSpeedVariables();
				RemoveFastRunPowerBar();
				m_magneticPowerTrigger.GetComponent<MagneticPowerTrigger>().SetMakeObstaclesTrigger(false);
			}
			else if(m_fastRunTimeLeft < m_minimumToEnableSpeedVariablesWhenFastRun)
			{
				SetSpeedVariables();
			}

			
			if(m_fastRunPowerBar != null)
			{
				m_fastRunPowerBar.SetFillPercentage((m_fastRunTimeLeft/m_fastRunDuration) * 100.0f);
			}
			
		}
				
		// Animator states are matched by their full "Base Layer." path on layer 0.
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);

		if(info.IsName("Base Layer.Jumping"))
		{
			// A jump ends as soon as the controller touches ground.
			if(m_controller.isGrounded)
			{
				PlayJumpSteppedSound();
				SetRunningState();
			}
		}
		else if(info.IsName("Base Layer.Sliding"))
		{
			if(m_slideTimeLeft <= 0)
			{
				SetRunningState();
			}
		}
		else if(info.IsName("Base Layer.Flying"))
		{
			if(m_flyingTimeLeft > 0)
			{
				if(m_flyingPowerBar != null)
				{
					m_flyingPowerBar.SetFillPercentage((m_flyingTimeLeft/m_flyingDuration) * 100.0f);
				}
			}
			
			// A down swipe sets the timer to 0, and the next frame's decrement makes it negative.
			// So the landing happens here as well.
			if(m_flyingTimeLeft < 0)
			{
				if(m_jet != null)
				{
					m_jet.SetActive(false);	
				}
				
				SetRunningState();
				RemoveFlyingPowerBar();
				m_magneticPowerTrigger.GetComponent<MagneticPowerTrigger>().SetMakeObstaclesTrigger(false);
			}
		}

		// The score grows by speed, purchase multiplier and power multiplier each second. For
		// example, 17 × 2 × 2 gives 68 points per second.
		m_score	+= Time.deltaTime * m_speedMultiplier * m_scoreMultiplier * m_scoreMultiplierPower;				

		m_scoreUpdateTimeOut	-= Time.deltaTime;
		if(m_scoreUpdateTimeOut <= 0)
		{
			m_scoreUpdateTimeOut		= 0.2f;
			m_scoreTextMesh.text		= string.Empty + (int)m_score;
			m_lastScoreUpdate			= (int)m_score;
		}
		

		HandleTouchActions();
			
		
		if(m_bEnableMagneticPower)
		{
			m_timeMagneticPower 		-= Time.deltaTime;
			if(m_timeMagneticPower > 0)
			{
				if(m_magnetPowerBar != null)
				{
					m_magnetPowerBar.SetFillPercentage((m_timeMagneticPower/m_durationOfMagneticPower) * 100.0f);
				}
			}
			if(m_timeMagneticPower < 0)
			{
				m_bEnableMagneticPower 		= false;
				RemoveMagnetPowerBar();
				
				m_gameController.m_bAlwaysEnableCoins	= false;
			}
		}
		
		
		GameObject	goldCoin;
		Vector3		destination;
		int			i;
		
		
		// Each frame moves a coin 5 % of its remaining distance. After RemoveAt, i-- keeps the
		// loop on the element that shifted into slot i.
		for(i = 0; i < m_goldCoinsMoveAway.Count; i++)
		{
			goldCoin		= (GameObject)(m_goldCoinsMoveAway[i]);
			destination 	= goldCoin.GetComponent<GoldCoin>().m_dest;
			goldCoin.transform.position = Vector3.Lerp(goldCoin.transform.position, destination, 0.05f);
			if(Vector3.Distance(goldCoin.transform.position, destination) < 0.1f)
			{
				goldCoin.SetActive(false);
				m_goldCoinsMoveAway.RemoveAt(i);
				i--;
			}
		}
		
		if(m_goldCoinsToAttract.Count > 0)
		{
			for(i = 0; i < m_goldCoinsToAttract.Count; i++)
			{
				goldCoin		= (GameObject)(m_goldCoinsToAttract[i]);
				// Moves 10 % of the way toward the player each frame. Within 1 unit, the coin is
				// handed to the HUD-bound list with its new destination.
				goldCoin.transform.position = Vector3.Lerp(goldCoin.transform.position, m_transform.position, 0.1f);
				
				if(Vector3.Distance(goldCoin.transform.position, m_transform.position) < 1f)
				{
					goldCoin.GetComponent<GoldCoin>().m_dest	= m_goldCoinAnimateTarget.transform.position;
					m_goldCoinsMoveAway.Add(goldCoin);
					m_goldCoinsToAttract.RemoveAt(i);
					i--;
				}
			}			
		}
	}
	

	
	/// <summary>
	/// There is no game-over check here, so the fall hop and gravity keep moving the body after the
	/// run ends.
	/// </summary>
	void FixedUpdate() 
	{
		if(!m_bReady || m_bPause)
		{
			return;
		}
		
		// Carries the vertical speed into the local vector before it is converted back to world
		// space.
		m_moveDirectionDefault.y = m_moveDirection.y;
		// Tilt steers only outside turn areas and only while moving forward.
		if(!m_bSwipeLeftAndRightEnabled && m_moveDirectionDefault.z > 0)
		{			
			Vector3 accelerationVector	 = Vector3.zero;
			accelerationVector.x		 = Input.acceleration.x;
	
			// Clamps the tilt to length 1 and then scales it. In a 0.02 s physics step, a full
			// tilt gives 0.02 × 700 = 14 units per second of sideways speed.
			if (accelerationVector.sqrMagnitude > 1.0) 
			{		
				accelerationVector.Normalize();
			}
			accelerationVector 			*= Time.deltaTime * 700.0f;		
			
			m_moveDirectionDefault.x 	= accelerationVector.x;
		}
		else
		{
			m_moveDirectionDefault.x = 0;
		}

		// The player only rotates about the y axis, so the vertical component survives this
		// conversion unchanged.
		m_moveDirection 	= base.transform.TransformDirection(m_moveDirectionDefault);

		// Gravity
		if(m_flyingTimeLeft <= 0)
		{
			m_moveDirection.y 	-= m_gravity * Time.deltaTime;
		}
		else
		{
			// Vertical speed is held at zero for as long as the flight timer is positive.
			m_moveDirection.y = 0;
		}
		
		m_controller.Move(m_moveDirection * Time.deltaTime);
		
		m_followerPosition.x		= m_transform.position.x;
		m_followerPosition.z		= m_transform.position.z;
		m_follower.transform.position	= m_followerPosition;
		
		
		m_follower.transform.rotation	= m_transform.rotation;
		
	}
	
	#region INPUT_EVENTS

	/// <summary>
	/// On mobile, only the first touch is read, and each phase is sent to its handler. Elsewhere
	/// the left mouse button stands in for the touch.
	/// </summary>
	void HandleTouchActions() 
	{
		if(
		     Application.platform == RuntimePlatform.IPhonePlayer 
		  || Application.platform == RuntimePlatform.Android 
		  || Application.platform == RuntimePlatform.WP8Player
		)		{
		 	if(Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)			// Touch down
				{
					TouchDownAt(Input.GetTouch(0).position);
				}
				
				if (Input.GetTouch(0).phase == TouchPhase.Moved)		// Dragging (little movement)
				{
					TouchMovedAt(Input.GetTouch(0).position);	
				}				
												
				if (Input.GetTouch(0).phase == TouchPhase.Ended)			// Touch up
				{
					TouchUpAt(Input.GetTouch(0).position);				
				}
				
				if (Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					TouchCanceled(Input.GetTouch(0).position);	
				}				
			}		
		}
		else 
		{
			if (Input.GetMouseButtonDown(0)) 
			{
				TouchDownAt(Input.mousePosition);
				m_bTrackMouse = true;
			}
			if (Input.GetMouseButtonUp(0))
			{
				TouchUpAt(Input.mousePosition);
				m_bTrackMouse = false;
	  		}	
			if (m_bTrackMouse)
			{
				TouchMovedAt(Input.mousePosition);
			}		  		  		
		}		  		
	}

	/// <summary>
	/// A start point is recorded only while moving forward, so no new swipe can begin after the run
	/// stops.
	/// </summary>
	void TouchDownAt(Vector3 position)
	{
		if(m_moveDirectionDefault.z != 0)
		{
			m_swipeStartPosition		= position;
			m_swipeStartTime			= Time.time;
		}
	}
	
	void TouchMovedAt(Vector3 position)
	{
		CheckForSwipe(position);	
	}
	
	/// <summary>
	/// Turns a touch movement into an action. The move must come within m_swipeSensitivity seconds
	/// of touch down and must be more than 5 pixels from where the touch started.
	/// </summary>
	void CheckForSwipe(Vector3 position)
	{
		if(m_bPause || m_bGameOver)
		{
			return;
		}
		
		// Swipes are ignored during fast run, except in its last 2 s.
		if(m_fastRunTimeLeft > m_minimumToEnableSpeedVariablesWhenFastRun)
		{
			return;
		}
		
		if((Time.time - m_swipeStartTime) < m_swipeSensitivity && Mathf.Abs(Vector3.Distance(m_swipeStartPosition, position)) > 5.0f)
		{
			// Clearing the start time makes later move events of the same gesture fail the time
			// test, so one gesture triggers one action.
			m_swipeStartTime = 0.0f;
			// A mostly vertical move is read as a jump or slide. Screen y grows upward, so a start
			// above the current point means a down swipe.
			if(Mathf.Abs(m_swipeStartPosition.y - position.y) > Mathf.Abs(m_swipeStartPosition.x - position.x))
			{
				if(m_swipeStartPosition.y > position.y)
				{
					// Down Swipe.
					if(m_flyingTimeLeft > 0)
					{
						m_flyingTimeLeft	= 0.0f;
					}
					else
					{
						SetSlidingState();
					}
				}
				else
				{
					// Up swipe.
					SetJumpingState();
				}				 
			}
			else
			{
				// A horizontal swipe is always stored as pending. It turns the player at once only
				// inside a turn area, and then turning is disabled until the area is entered
				// again.
				if(m_swipeStartPosition.x > position.x)
				{
					m_swipeTime 			= Time.time;
					m_swipeDirection 		= 1;
				}
				else
				{
					m_swipeTime 			= Time.time;
					m_swipeDirection 		= 2;
				} 
				
				if(m_bSwipeLeftAndRightEnabled)
				{
					ApplyRotation();
					m_bSwipeLeftAndRightEnabled = false;
				}
			}
		}
	}
	
	
	void TouchUpAt(Vector3 position)
	{
		CheckForSwipe(position);
	}
	
	/// <summary>
	/// Turns 90° toward the pending direction, but only if the swipe is under 0.8 s old. It then
	/// snaps the yaw to an exact right angle, so repeated turns do not drift. For example, 89.99
	/// becomes 90.
	/// </summary>
	void ApplyRotation()
	{
		if((!m_bGameOver) && m_bSwipeLeftAndRightEnabled && (Time.time - m_swipeTime) < 0.8f)
		{ 
			if(m_swipeDirection == 1)
			{
				transform.Rotate(Vector3.up * -90.0f);
				m_action = PlayerSwipeAction.kSwipeLeft;
				PlayTurnSound();
			}
			else if(m_swipeDirection == 2)
			{
				transform.Rotate(Vector3.up * 90.0f);
				m_action = PlayerSwipeAction.kSwipeRight;
				PlayTurnSound();
			}
			
			if(transform.eulerAngles.y > 80 && transform.eulerAngles.y < 100)
			{
				transform.eulerAngles = new Vector3(0, 90, 0);
			}
			else if(transform.eulerAngles.y > 170 && transform.eulerAngles.y < 190)
			{
				transform.eulerAngles = new Vector3(0, 180, 0);
			}
			else if(transform.eulerAngles.y > 260 && transform.eulerAngles.y < 280)
			{
				transform.eulerAngles = new Vector3(0, 270, 0);
			}				
			
			// At a T junction, GameController is told which way the player went.
			if(m_bTShapeTurn)
			{
				m_gameController.TShapeTurnAreaArrivedTurning(m_swipeDirection);
			}			
			
			m_swipeDirection 		= 0;
		}
	}	
	
	void TouchCanceled(Vector3 position)
	{
		TouchUpAt(position);
	}
	#endregion INPUT_EVENTS
	
	
	#region COLLISION_HANDLERS
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("OnTriggerEnter: " + other.tag);
		
		if(other.tag == "TurnArea")
		{
			m_bSwipeLeftAndRightEnabled = true;
			
			// While flying or running fast, the turn is made automatically. At a turn area the
			// code follows the road's first exit: kWest means left, any other exit means right.
			if(m_flyingTimeLeft > 0 || m_bEnableFastRun)
			{
				GameObject		go			= other.gameObject.transform.parent.gameObject;
				RoadInfo		roadInfo	= go.GetComponent<RoadInfo>();
				if(roadInfo.m_exit[0] == Direction.kWest)
				{
					m_swipeDirection 		= 1;
				}
				else
				{
					m_swipeDirection 		= 2;
				}
				m_swipeTime = Time.time;
			}			
			
			// This also applies a swipe made up to 0.8 s before entering the area.
			ApplyRotation();
		}
		else if(other.tag == "TShapeTurnArea")		// Make sure player goes in only one direction when transiting from T to other road types.
		{
			
			m_bSwipeLeftAndRightEnabled		= true;
			m_bTShapeTurn					= true;
			
			if(m_flyingTimeLeft > 0 || m_bEnableFastRun)
			{
				GameObject		go			= other.gameObject.transform.parent.gameObject;
				RoadInfo		roadInfo	= go.GetComponent<RoadInfo>();
	
				// At a T junction, the code picks an exit index at random from 0 to Length - 1.
				int 			randIndex 	= TGUnityUtilities.RandomNumber(0, roadInfo.m_exit.Length - 1);
				if(roadInfo.m_exit[randIndex] == Direction.kWest)
				{
					m_swipeDirection 		= 1;
				}
				else
				{
					m_swipeDirection 		= 2;
				}
				m_swipeTime = Time.time;
			}			
			
			ApplyRotation();
		}
		else if(other.tag == "FallOverArea")		// Fall Down.
		{
			FallDown();
		}
		else if(other.tag == "FallOverArea2")		// Fall Down.
		{
			FallDown();
		}
		else if(other.tag == "BottomTrigger")		// Fall Down.
		{
			// Falling onto the bottom trigger also pauses GameController.
			Debug.Log("BottomTrigger");
			SetFallDownDebrisState();
			Invoke("ShowGameOver", 2.0f);
		}
		else if(other.tag == "GoldCoin")			// Gold Coin.
		{
			bool bFoundExistingCoin = false;
			
			// A coin already pulled by the magnet was credited in AttractGoldCoin. It is matched
			// by name so it is not counted twice.
			if(m_goldCoinsToAttract.Count > 0)
			{
				for(int j = 0; j < m_goldCoinsToAttract.Count; j++)
				{
					GameObject	coin	= (GameObject)m_goldCoinsToAttract[j];
					if(coin.name == other.name)
					{
						bFoundExistingCoin = true;
						break;
					}
				}
			}

			if(!bFoundExistingCoin)
			{
				PlayGoldCoinSound();
				m_gameController.AddGoldCoin(m_nCoinValue);
				other.gameObject.GetComponent<GoldCoin>().m_dest	= m_goldCoinAnimateTarget.transform.position;
				m_goldCoinsMoveAway.Add(other.gameObject);
			}
		}
		else if(other.tag == "MagnetPower")	
		{
			PlayPowerPickupSound();
			other.gameObject.SetActive(false);
			// The timer restarts at full length if the magnet is picked up again while active. The
			// pool-taking helper keeps the existing bar.
			m_bEnableMagneticPower 				= true;
			m_timeMagneticPower					= m_durationOfMagneticPower;
			
			SetMagnetPowerBar();
			
			m_gameController.m_bAlwaysEnableCoins	= true;
			
			m_nMagnetPowersCollected++;
		}
		else if(other.tag == "FlyingPower")	
		{
			PlayPowerPickupSound();
			other.gameObject.SetActive(false);
			
			SetFlyingState();
			m_nFlyingPowersCollected++;
		}
		else if(other.tag == "ScoreMultiplierPower")	
		{
			Debug.Log("Got ScoreMultiplierPower");
			PlayPowerPickupSound();
			other.gameObject.SetActive(false);
			m_scoreMultiplierPower 				= 2.0f;
			m_scoreMultiplierPowerTimeLeft 		= m_scoreMultiplierPowerDuration;
			m_bScoreMultiplierPowerEnabled		= true;
			
			Set2XScoreMultiplierPowerBar();
		}		
		else if(other.tag == "FastInvisiblePower")	
		{
			PlayPowerPickupSound();
			other.gameObject.SetActive(false);
			
			// Forward speed jumps to 20 directly. SetSpeedVariables will not lower it until 2 s
			// remain.
			m_bEnableFastRun 					= true;
			m_moveDirectionDefault.z 			= m_fullSpeedOnPower;
			m_fastRunTimeLeft 					= m_fastRunDuration;
			
			SetFastRunPowerBar();
			
			m_magneticPowerTrigger.GetComponent<MagneticPowerTrigger>().SetMakeObstaclesTrigger(true);
		}		
		else if(other.tag == "ObstacleHead" ||
		 		other.tag == "ObstacleLeg")			// Hit Obstacle.		
		{
			// Obstacles are passed through while flying, sliding or running fast. The Sliding
			// state check also covers a slide animation still playing after its timer has run out.
			if(m_flyingTimeLeft > 0 || m_slideTimeLeft > 0  || m_bEnableFastRun)
			{
				return;
			}
			
			AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
			if(!info.IsName("Base Layer.Sliding"))
			{
				SetFallDownState();
				Invoke("ShowGameOver", 2.0f);
			}
		}
		else if(other.tag == "Barricade1")			// Hit Obstacle.		
		{
			if(m_bEnableFastRun)
			{
				return;
			}

			
			// The cone becomes a solid, falling body and is pushed along its own −x axis.
			if(other.rigidbody != null)
			{			
				other.isTrigger	= false;
				other.rigidbody.useGravity	= true;	
				forceVector.x				= -200.0f;
				forceVector.y				= 0;
				forceVector.z				= 0;
				other.rigidbody.AddForce(other.transform.TransformDirection(forceVector));		
			}
			
			SetFallFrontState();
			PlayHitTrafficConesSound();
			Invoke("ShowGameOver", 2.0f);
		}		
		else if(other.tag == "Barricade2")			// Hit Obstacle.		
		{	
			if(m_bEnableFastRun)
			{
				return;
			}
		
			
			if(other.rigidbody != null)
			{			
				other.isTrigger	= false;
				other.rigidbody.useGravity	= true;	
				forceVector.x				= 0;
				forceVector.y				= 0;
				forceVector.z				= 200.0f;
				other.rigidbody.AddForce(other.transform.TransformDirection(forceVector));						
			}			
			
			SetFallFrontState();
			PlayHitTrafficConesSound();
			Invoke("ShowGameOver", 2.0f);
		}
		else if(other.tag == "Zombie")
		{			
			if(m_flyingTimeLeft > 0)
			{
				return;
			}
			
			Debug.Log("TriggerEnter : Zombie");
			// State 10 means the player is in the hit animation from SetHitAction, so the zombie
			// dies instead of the player.
			if(m_animator.GetInteger("RunningState") == 10)
			{
				other.GetComponentInParent<ZombieController>().SetDead();
				PlayZombieShoutSound();
			}
			else
			{
				SetFallDownState();
				Invoke("ShowGameOver", 2.0f);				
			}
			m_currentZombieController = null;
		}
		else if(other.tag == "ZombieKickEnabler")
		{
			if(m_flyingTimeLeft > 0)
			{
				return;
			}
			Debug.Log("TriggerEnter : ZombieKickEnabler");
			// Assumes the trigger has a ZombieController on itself or on a parent.
			m_currentZombieController = other.GetComponentInParent<ZombieController>();
			m_currentZombieController.KickPlayer();			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		Debug.Log("OnTriggerExit : " + other.tag);
		
		if(other.tag == "TurnArea")
		{
			m_bSwipeLeftAndRightEnabled = false;
		}
		else if(other.tag == "TShapeTurnArea")
		{
			m_bSwipeLeftAndRightEnabled = false;
			m_bTShapeTurn				= false;
		}
		else if(other.tag == "FallOverArea")		// Fall Down.
		{
			// Fall areas end the run on exit as well as on entry.
			FallDown();
		}
		else if(other.tag == "FallOverArea2")		// Fall Down.
		{
			FallDown();
		}
		else if(other.tag == "ZombieKickEnabler")
		{
			Debug.Log("TriggerExit : ZombieKickEnabler");
			m_currentZombieController = null;			
		}		
	}	


	/// <summary>
	/// Handles solid contacts as the CharacterController moves. Unlike the trigger handler, it does
	/// not ignore contacts during a slide.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{ 	
		if(m_bEnableFastRun || m_flyingTimeLeft > 0)
		{
			return;
		}
	
		if(hit.collider.tag == "ObstacleHead")
		{
			Debug.Log("OnControllerColliderHit: " + hit.collider.tag);
			SetFallDownState();
			Invoke("ShowGameOver", 2.0f);			
		}
		else if(hit.collider.tag == "ObstacleLeg")
		{
			Debug.Log("OnControllerColliderHit: " + hit.collider.tag);
			SetFallDownState();
			Invoke("ShowGameOver", 2.0f);			
		}		
		else if(hit.collider.tag == "Barricade1")			// Hit Obstacle.		
		{
			if(hit.collider.rigidbody != null)
			{			
				// Solid contacts push five times harder (1000) than trigger contacts (200).
				forceVector.x				= -1000;
				forceVector.y				= 0;
				forceVector.z				= 0;
				hit.collider.rigidbody.AddForce(hit.collider.transform.TransformDirection(forceVector));	
			}
			
			
			Debug.Log("OnControllerColliderHit: " + hit.collider.tag);
			SetFallFrontState();
			PlayHitTrafficConesSound();
			Invoke("ShowGameOver", 2.0f);
		}
		else if(hit.collider.tag == "Barricade2")			// Hit Obstacle.		
		{
			if(hit.collider.rigidbody != null)
			{			
				forceVector.x				= 0;
				forceVector.y				= 0;
				forceVector.z				= 1000;
				hit.collider.rigidbody.AddForce(hit.collider.transform.TransformDirection(forceVector));	
			}			
			
			
			Debug.Log("OnControllerColliderHit: " + hit.collider.tag);
			SetFallFrontState();
			PlayHitTrafficConesSound();
			Invoke("ShowGameOver", 2.0f);
		}
		else if(hit.collider.tag == "Bicycle")			// Hit Obstacle.		
		{
			if(hit.collider.rigidbody != null)
			{			
				forceVector.x				= 0;
				forceVector.y				= 0;
				forceVector.z				= 1000;
				hit.collider.rigidbody.AddForce(hit.collider.transform.TransformDirection(forceVector));	
			}			
			
			
			Debug.Log("OnControllerColliderHit: " + hit.collider.tag);
			SetFallFrontState();
			PlayHitCycleSound();
			Invoke("ShowGameOver", 2.0f);
		}
	}	
	
	#endregion COLLISION_HANDLERS
	
	#region GAME_EVENTS
	/// <summary>
	/// Stops forward motion, gives a small upward hop and stops the camera following. It then ends
	/// the run.
	/// </summary>
	void FallDown()
	{
		m_moveDirectionDefault.z 	= 0;
		m_moveDirection.z 			= 0;
		m_moveDirection.y 			= m_jumpSpeed/2;
		
		Camera.main.GetComponent<SmoothFollow>().target 	= null;
		m_animator.SetInteger("RunningState", 5);
		m_bGameOver					= true;
		Invoke("ShowGameOver", 2.0f);
	}

	/// <summary>
	/// Saves the last displayed score, which can lag the live score by up to 0.2 s. For example,
	/// with a last score of 1234 and a stored best of 1000, the best becomes 1234. All values are
	/// flushed before GameController shows the screen.
	/// </summary>
	void ShowGameOver()
	{
		if(m_bGameOverShown)		// Every hit and fall schedules it: the first one ends the run.
		{
			return;
		}
		m_bGameOverShown			= true;
		Debug.Log("ShowGameOver()");
		PreviewLabs.PlayerPrefs.SetString("CurrentScore", string.Empty + m_lastScoreUpdate);
		PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 1);
		SSCurrency.Instance.Credit(m_gameController.GetGoldCoinsCollected());

		int		nBestScore			= PreviewLabs.PlayerPrefs.GetInt("BestScore", 0);
		if(m_lastScoreUpdate > nBestScore)
		{
			nBestScore				= m_lastScoreUpdate;
			PreviewLabs.PlayerPrefs.SetInt("BestScore", nBestScore);
		}
		
		PreviewLabs.PlayerPrefs.SetInt("Score", m_lastScoreUpdate);
		PreviewLabs.PlayerPrefs.Flush();
		
		m_gameController.ShowGameOver();
	}	
	#endregion	GAME_EVENTS

	#region POWERS
	
	/// <summary>
	/// Credits the coin and plays its sound as soon as the magnet catches it, then starts pulling
	/// it in. Nothing happens when the magnet is off.
	/// </summary>
	public void AttractGoldCoin(GameObject goldCoin)
	{
		if(m_bEnableMagneticPower)
		{
			m_gameController.AddGoldCoin(m_nCoinValue);
			PlayGoldCoinSound();
			m_goldCoinsToAttract.Add(goldCoin);
			Debug.Log("m_goldCoinsToAttract: " + m_goldCoinsToAttract.Count);
		}
	}
	
	#endregion POWERS
	
	/// <summary>
	/// Shrinks the capsule to 0.6 units centred at 0.3. It turns off root motion so FixedUpdate
	/// alone moves the body, then enables the magnet trigger.
	/// </summary>
	public void SetReady()
	{
		m_controller.height		= 0.6f;
		m_controller.center		= new Vector3(m_controller.center.x, 0.3f, m_controller.center.z);
		
		m_bReady				= true;
		m_animator.applyRootMotion = false;
		
		m_magneticPowerTrigger.SetActive(true);
	}
	
	public void ResetRotation()
	{
		m_transform.rotation	= Quaternion.identity;
	}
	public void SetRunningState()
	{
		if(!m_bGameOver)
		{
			if(m_bRotationNeedsToRestore)
			{
				m_bRotationNeedsToRestore 	= false;
				m_transform.rotation		= m_rotationBeforeAnimation;	
			}
			
			m_animator.applyRootMotion 	= false;
			m_animator.SetInteger("RunningState", 1);
			m_action					= PlayerSwipeAction.kRunning;
		}
	}
	
	/// <summary>
	/// Works only when grounded, so there is no jump in mid-air.
	/// </summary>
	void SetJumpingState()
	{
		if(!m_bGameOver && m_controller.isGrounded)
		{
			if(m_bRotationNeedsToRestore)
			{
				m_bRotationNeedsToRestore 	= false;
				m_transform.rotation		= m_rotationBeforeAnimation;		
			}
			
			m_moveDirection.y  				= m_jumpSpeed;
			m_animator.SetInteger("RunningState", 4);
			m_action						= PlayerSwipeAction.kSwipeUp;
			PlayJumpSound();	
		}
	}
	
	void SetSlidingState()
	{
		if(!m_bGameOver)
		{
			m_rotationBeforeAnimation 	= m_transform.rotation;
			m_slideTimeLeft 			= m_slidingSensitivity;
			m_animator.SetInteger("RunningState", 3);
			m_action					= PlayerSwipeAction.kSwipeDown;
			
			PlaySlideSound();
		}
	}
	
	
	/// <summary>
	/// Gravity stays off in FixedUpdate while the timer set here is positive. Update ends the
	/// flight when the timer drops below zero.
	/// </summary>
	void SetFlyingState()
	{
		if(!m_bGameOver)
		{
			if(m_jet != null)
			{
				m_jet.SetActive(true);		
			}
			
			m_flyingTimeLeft			= m_flyingDuration;
			SetFlyingPowerBar();
			
			m_animator.SetInteger("RunningState", 7);

			PlayFlyingSound();
			
			m_magneticPowerTrigger.GetComponent<MagneticPowerTrigger>().SetMakeObstaclesTrigger(true);
		}
	}	

	/// <summary>
	/// Unlike the other falls, this one gives no hop and pauses GameController.
	/// </summary>
	void SetFallDownDebrisState()
	{
		if(!m_bGameOver)
		{
			m_bGameOver 					= true;
			m_moveDirectionDefault.z 		= 0;
			m_animator.applyRootMotion 		= true;
			m_animator.SetInteger("RunningState", 6);
			PlayHitWallSound();
			
			m_gameController.SetPause();
			m_gameController.GetComponent<AudioSource>().Stop();
		}
	}	
	
	
	/// <summary>
	/// Root motion is turned on so the fall animation moves the body. The game music is stopped.
	/// </summary>
	void SetFallDownState()
	{
		if(!m_bGameOver)
		{
			m_bGameOver 					= true;
			m_moveDirectionDefault.z 		= 0;
			m_moveDirection.y 				= m_jumpSpeed/2;
			m_animator.applyRootMotion 		= true;
			m_animator.SetInteger("RunningState", 6);
			PlayHitWallSound();
			
			
			m_gameController.GetComponent<AudioSource>().Stop();
		}
	}
	void SetFallFrontState()
	{
		if(!m_bGameOver)
		{	
			m_bGameOver 					= true;
			m_moveDirectionDefault.z 		= 0;
			m_moveDirection.y 				= m_jumpSpeed/2;
			m_animator.applyRootMotion 		= true;
			m_animator.SetInteger("RunningState", 6);
			PlayHitWallSound();
	
			
			m_gameController.GetComponent<AudioSource>().Stop();
		}
	}	
	#region POWER_BAR_HANDLING
	/// <summary>
	/// Takes the first idle bar. If the pool is empty, the power runs with no bar, and Update's
	/// null checks allow for that.
	/// </summary>
	void SetFlyingPowerBar()
	{
		if(m_flyingPowerBar == null && m_powerBarsNotInGame.Count > 0)
		{
			m_flyingPowerBar = (PowerBar)m_powerBarsNotInGame[0];
			m_flyingPowerBar.gameObject.SetActive(true);
			m_flyingPowerBar.SetFlyingPowerThumbnail();
			m_powerBarsNotInGame.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Returns the bar to the end of the pool and hides it.
	/// </summary>
	void RemoveFlyingPowerBar()
	{
		if(m_flyingPowerBar != null)
		{
			m_powerBarsNotInGame.Add(m_flyingPowerBar);
			m_flyingPowerBar.gameObject.SetActive(false);
			m_flyingPowerBar = null;
		}
	}
	
	void SetMagnetPowerBar()
	{
		if(m_magnetPowerBar == null && m_powerBarsNotInGame.Count > 0)
		{
			m_magnetPowerBar = (PowerBar)m_powerBarsNotInGame[0];
			m_magnetPowerBar.gameObject.SetActive(true);
			m_magnetPowerBar.SetMagnetPowerThumbnail();
			m_powerBarsNotInGame.RemoveAt(0);
		}
	}
	
	void RemoveMagnetPowerBar()
	{
		if(m_magnetPowerBar != null)
		{
			m_powerBarsNotInGame.Add(m_magnetPowerBar);
			m_magnetPowerBar.gameObject.SetActive(false);
			m_magnetPowerBar = null;
		}
	}
	
	void SetFastRunPowerBar()
	{
		if(m_fastRunPowerBar == null && m_powerBarsNotInGame.Count > 0)
		{
			m_fastRunPowerBar = (PowerBar)m_powerBarsNotInGame[0];
			m_fastRunPowerBar.gameObject.SetActive(true);
			m_fastRunPowerBar.SetFastRunThumbnail();
			m_powerBarsNotInGame.RemoveAt(0);
		}
	}
	
	void RemoveFastRunPowerBar()
	{
		if(m_fastRunPowerBar != null)
		{
			m_powerBarsNotInGame.Add(m_fastRunPowerBar);
			m_fastRunPowerBar.gameObject.SetActive(false);
			m_fastRunPowerBar = null;
		}
	}	
	
	void Set2XScoreMultiplierPowerBar()
	{
		if(m_scoreMultiplierBar == null && m_powerBarsNotInGame.Count > 0)
		{
			m_scoreMultiplierBar = (PowerBar)m_powerBarsNotInGame[0];
			m_scoreMultiplierBar.gameObject.SetActive(true);
			m_scoreMultiplierBar.Set2XScoringPowerThumbnail();
			m_powerBarsNotInGame.RemoveAt(0);
		}
	}
	
	void Remove2XScoreMultiplierPowerBar()
	{
		if(m_scoreMultiplierBar != null)
		{
			m_powerBarsNotInGame.Add(m_scoreMultiplierBar);
			m_scoreMultiplierBar.gameObject.SetActive(false);
			m_scoreMultiplierBar = null;
		}
	}		
	#endregion POWER_BAR_HANDLING
	
	#region SOUND_HANDLERS
	void PlayHitWallSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			// Each sound is played at the main camera's position, and only when SoundManager
			// reports sound as enabled.
			AudioSource.PlayClipAtPoint(m_hitWallAudioClip, Camera.main.transform.position);
		}
	}	
	void PlayHitCycleSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_hitCycleAudioClip, Camera.main.transform.position);
		}
	}	
	
	void PlayHitTrafficConesSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_hitTrafficConesAudioClip, Camera.main.transform.position);
		}
	}
	
	/// <summary>
	/// Raises the flag read by PlayJumpSteppedSound before playing the jump sound.
	/// </summary>
	void PlayJumpSound()
	{
		m_bJumpedForPlayingSound = true;
		
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_hitJumpAudioClip, Camera.main.transform.position);
		}
	}
	
	void PlaySlideSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_hitSlideAudioClip, Camera.main.transform.position);
		}
	}	
	
	
	void PlayGoldCoinSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_goldCoinAudioClip, Camera.main.transform.position);
		}
	}
	
	void PlayTurnSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_turnAudioClip, Camera.main.transform.position);
		}
	}
	
	void PlayPowerPickupSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_powerPickupAudioClip, Camera.main.transform.position);
		}
	}
	
	/// <summary>
	/// Plays the landing sound only once per jump, because the flag is cleared here.
	/// </summary>
	void PlayJumpSteppedSound()
	{
		if(m_bJumpedForPlayingSound)
		{
			m_bJumpedForPlayingSound = false;
			
			if(SoundManager.IsSoundEnabled())
			{
				AudioSource.PlayClipAtPoint(m_jumpSteppedAudioClip, Camera.main.transform.position);
			}
		}
	}		
	
	void PlayFlyingSound()
	{
		
	}	
	
	void PlayZombieShoutSound()
	{
		if(SoundManager.IsSoundEnabled())
		{
			AudioSource.PlayClipAtPoint(m_zombieShoutAudioClip, Camera.main.transform.position);
		}		
	}
	#endregion SOUND_HANDLERS
	
	/// <summary>
	/// Stops both update loops, and swipe handling, while true. Invoked callbacks still run.
	/// </summary>
	public void Pause(bool bPause)
	{
		m_bPause		= bPause;
	}
}
