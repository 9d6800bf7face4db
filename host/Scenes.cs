// The scenes, as Unity would load them: for each, only the objects its controller looks up, with the names,
// tags, components and inspector values the scripts expect. Art is left out; a Renderer stands for a mesh.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // Lays a screen that is instantiated during play over the main camera's view, wherever the camera is.
    public class ScreenAnchor : MonoBehaviour
    {
        /// <summary>
        /// Offset in the camera's local space. The pause screen uses (0, 0.05, 0.45), which is
        /// slightly above centre and 0.45 ahead.
        /// </summary>
        public Vector3 m_localPosition;

        /// <summary>
        /// This runs when the object wakes, so Camera.main must already exist, which is why the
        /// scene's camera is tagged MainCamera. SetParent with false, followed by a fixed local
        /// position and rotation, makes the screen move with the camera and face the same way.
        /// </summary>
        void Awake()
        {
            transform.SetParent(Camera.main.transform, false);
            transform.localPosition = m_localPosition;
            transform.localRotation = Quaternion.identity;
        }
    }

    public static class Scenes
    {
        /// <summary>
        /// Length of straight and separator pieces. Road places its children at fractions of it:
        /// with 20, the coins go at z -5, 0 and 5.
        /// </summary>
        public const float RoadLength = 20f;
        /// <summary>
        /// Length of turn and T-junction pieces, which is also the side of their square turn-area
        /// trigger.
        /// </summary>
        public const float TurnLength = 4f;

        /// <summary>
        /// Session calls this before its first LoadScene, so each scene name is known by then.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("GamePlay", BuildGamePlay);
            Engine.RegisterScene("Store", BuildStore);
            Engine.RegisterScene("Leaderboard", BuildLeaderboard);
            Engine.RegisterScene("Achievements", BuildAchievements);
        }

        /// <summary>
        /// Every scene object is made here. A null parent puts it at the scene root, and the
        /// position is local to the parent, so children placed under the camera move with it.
        /// </summary>
        private static GameObject Make(string name, Transform parent, float x, float y, float z, string tag = "Untagged")
        {
            GameObject go = new GameObject(name);
            go.tag = tag;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// The Renderer matters to Session.Report, which lists a TextMesh's text only while its
        /// renderer is enabled.
        /// </summary>
        private static TextMesh Text(string name, Transform parent, float x, float y, float z, string text)
        {
            GameObject go = Make(name, parent, x, y, z);
            go.AddComponent<Renderer>();
            TextMesh textMesh = go.AddComponent<TextMesh>();
            textMesh.text = text;
            return textMesh;
        }

        /// <summary>
        /// Session.Tap and Session.Touch only consider objects whose collider exists and is
        /// enabled, so an object built without Box can never be tapped or touched.
        /// </summary>
        private static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger = false)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(x, y, z);
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// A tappable label gets the Button tag, a ButtonState and a box twice as wide as it is
        /// high and a tenth as deep. For example, size 0.4 gives a box of 0.8 by 0.4 by 0.04.
        /// </summary>
        private static GameObject Button(string name, Transform parent, float x, float y, float z, float size, string label)
        {
            GameObject go = Text(name, parent, x, y, z, label).gameObject;
            go.tag = "Button";
            go.AddComponent<ButtonState>();
            Box(go, size * 2, size, size / 10);
            return go;
        }

        // A place on the head-up display, in front of the camera, from x -0.34..0.34 and y -0.57..0.57.
        private static GameObject HudButton(string name, Transform parent, float x, float y, string label)
        {
            // Halves the coordinates and places the button 0.5 ahead of the camera. HitButton's
            // (0.25, -0.45) lands at (0.125, -0.225, 0.5), with size 0.03.
            return Button(name, parent, x * 0.5f, y * 0.5f, 0.5f, 0.03f, label);
        }

        private static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        private static Texture2D Picture(string name)
        {
            return new Texture2D(64, 64) { name = name };
        }

        private static Camera MainCamera(float x, float y, float z)
        {
            // The MainCamera tag is what Camera.main looks for, and ScreenAnchor and Session.Tap
            // rely on Camera.main.
            return Make("Main Camera", null, x, y, z, "MainCamera").AddComponent<Camera>();
        }

        /// <summary>
        /// zs needs at least count entries; extra entries go unused, as when a turn takes one coin
        /// from three positions. Gold coins are lifted to y 0.3, and when collider is set every
        /// item gets a 0.2 trigger cube.
        /// </summary>
        private static GameObject[] Children(Transform parent, string name, int count, float[] zs, float x, string tag, bool collider)
        {
            GameObject[] items = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = Make(name, parent, x, tag == "GoldCoin" ? 0.3f : 0, zs[i], tag);
                items[i].AddComponent<Renderer>();
                if (collider)
                {
                    Box(items[i], 0.2f, 0.2f, 0.2f, true);
                }
            }
            return items;
        }

        /// <summary>
        /// Builds one road piece at the origin, always entered from the north. A null turnArea
        /// means a straight piece: for length 20 it gets coins at z -5, 0 and 5, hurdle spots at
        /// -2.5 and 7.5, one lamp spot at x 0.5 and a power spot at z 2.5. A turn of length 4
        /// instead gets one coin at z -1, no hurdle, lamp or power spots, and two triggers.
        /// </summary>
        private static GameObject Road(RoadType type, float length, Direction[] exit, string turnArea)
        {
            GameObject road = Make("Road", null, 0, 0, 0);
            RoadInfo info = road.AddComponent<RoadInfo>();
            info.m_type = type;
            info.m_length = length;
            info.m_entry = new[] { Direction.kNorth };
            info.m_exit = exit;
            // Two ground pieces, one a quarter of the length before the centre and one a quarter
            // after it.
            info.m_GOs = Children(road.transform, "Ground", 2, new[] { -length / 4, length / 4 }, 0, "Untagged", false);
            info.m_roadParts = new GameObject[0];
            info.m_3Positions = new Transform[0];
            info.m_goldCoinPositions = new GameObject[0];
            bool straight = turnArea == null;
            info.m_goldCoins = Children(road.transform, "GoldCoin", straight ? 3 : 1, new[] { -length / 4, 0, length / 4 }, 0, "GoldCoin", true);
            foreach (GameObject coin in info.m_goldCoins)
            {
                coin.AddComponent<GoldCoin>();
            }
            info.m_hurdlePositions = Children(road.transform, "HurdlePosition", straight ? 2 : 0, new[] { -length / 8, length * 3 / 8 }, 0, "Untagged", false);
            info.m_lampPositions = Children(road.transform, "LampPosition", straight ? 1 : 0, new[] { 0f }, 0.5f, "Untagged", false);
            info.m_powerPositioner = straight ? Make("PowerPositioner", road.transform, 0, 0, length / 8) : null;
            if (!straight)
            {
                // The turn area covers the whole square piece and takes its own name as its tag.
                // The FallOverArea is a thin strip across the far edge at z length/2, which is 2
                // for a turn.
                Box(Make(turnArea, road.transform, 0, 0.3f, 0, turnArea), length, 1, length, true);
                Box(Make("FallOverArea", road.transform, 0, 0.3f, length / 2, "FallOverArea"), length, 1, 0.2f, true);
            }
            return road;
        }

        /// <summary>
        /// A width of 0 leaves the hurdle without a collider, as for lamp posts and the zombie's
        /// parent, so it can never be tapped or touched.
        /// </summary>
        private static GameObject Hurdle(string name, HurdleType type, string tag, float width, float height, bool trigger)
        {
            GameObject hurdle = Make(name, null, 0, 0, 0, tag);
            hurdle.AddComponent<HurdleInfo>().m_type = type;
            hurdle.AddComponent<Renderer>();
            if (width > 0)
            {
                Box(hurdle, width, height, 0.2f, trigger);
            }
            return hurdle;
        }

        private static void BuildGamePlay()
        {
            // The camera starts 1.5 behind and 0.6 above the origin, and SmoothFollow then keeps
            // it 1.5 from the Follower and 0.3 up. Because hud is the camera's own transform,
            // everything built under it travels with the view.
            Camera camera = MainCamera(0, 0.6f, -1.5f);
            Transform hud = camera.transform;
            GameObject follower = Make("Follower", null, 0, 0.3f, 0);
            SmoothFollow follow = camera.gameObject.AddComponent<SmoothFollow>();
            follow.target = follower.transform;
            follow.distance = 1.5f;
            follow.height = 0.3f;
            // The GPU loader sits 10 below the track and has a camera of its own, apart from the
            // main one.
            GameObject gpuLoader = Make("GPULoader", null, 0, -10, 0);
            GameObject gpuCamera = Make("GPULoaderCamera", gpuLoader.transform, 0, 0, 0);
            gpuLoader.AddComponent<AssetGPULoader>().activeCamera = gpuCamera.AddComponent<Camera>();

            GameObject controllerObject = Make("GameController", null, 0, 0, 0, "GameController");
            controllerObject.AddComponent<AudioSource>().clip = Clip("Music");
            GameController gc = controllerObject.AddComponent<GameController>();
            gc.m_buttonAudioClip = Clip("ButtonClick");
            gc.m_gpuLoader = gpuLoader.GetComponent<AssetGPULoader>();
            gc.m_title = Text("Title", hud, 0, 0.22f, 0.5f, "Temple Scary Castle Run").gameObject;
            gc.m_loadingTM = Text("LoadingText", hud, 0, 0.1f, 0.5f, "");
            // The menu buttons go into one array in this order, while HitButton is kept apart in
            // its own field.
            gc.m_buttons = new[]
            {
                HudButton("PlayButton", hud, 0, -0.05f, "Play"),
                HudButton("PrevCharButton", hud, -0.25f, -0.05f, "<"),
                HudButton("NextCharButton", hud, 0.25f, -0.05f, ">"),
                HudButton("StatsButton", hud, -0.2f, -0.3f, "Stats"),
                HudButton("StoreButton", hud, 0, -0.3f, "Store"),
                HudButton("AchievementsButton", hud, 0.2f, -0.3f, "Achievements")
            };
            gc.m_hitButton = HudButton("HitButton", hud, 0.25f, -0.45f, "Hit");

            // ScoreBoard sits at the camera's own origin, so its children's offsets are offsets
            // from the camera.
            GameObject scoreBoard = Make("ScoreBoard", hud, 0, 0, 0);
            gc.m_scoreBoardGO = scoreBoard;
            TextMesh scoreText = Text("ScoreText", scoreBoard.transform, 0.1f, 0.27f, 0.5f, "0");
            gc.m_goldCoinsTM = Text("GoldCoinsText", scoreBoard.transform, -0.1f, 0.27f, 0.5f, "0");
            GameObject coinTarget = Make("GoldCoinTarget", scoreBoard.transform, -0.15f, 0.27f, 0.5f);
            // PauseButton is kept in no field. Being under the score board, it is active only
            // while the board is.
            HudButton("PauseButton", scoreBoard.transform, 0.28f, 0.45f, "Pause");
            PowerBar[] bars = new PowerBar[4];
            // Four bars are stacked 0.03 apart from y 0.2 downward, so the last is at y 0.11. Each
            // gets its own Fill and Thumbnail children and all four thumbnail pictures.
            for (int i = 0; i < bars.Length; i++)
            {
                GameObject bar = Make("PowerBar" + (i + 1), scoreBoard.transform, -0.14f, 0.2f - 0.03f * i, 0.5f);
                bars[i] = bar.AddComponent<PowerBar>();
                bars[i].m_fill = Make("Fill", bar.transform, 0, 0, 0);
                bars[i].m_heightWhenFull = 1f;
                bars[i].m_thumnail = Make("Thumbnail", bar.transform, -0.02f, 0, 0);
                bars[i].m_thumnail.AddComponent<Renderer>();
                bars[i].m_flyingPowerThumbnailImage = Picture("FlyingPower");
                bars[i].m_magnetPowerThumbnailImage = Picture("MagnetPower");
                bars[i].m_fastRunPowerThumbnailImage = Picture("FastRunPower");
                bars[i].m_2XScoringPowerThumbnailImage = Picture("2XScoringPower");
            }

            // Built inactive. Its AchievementsButton and StoreButton share names with the menu's,
            // and Session.Tap only takes active objects, so these can be tapped only while this
            // screen is active.
            GameObject gameOver = Make("GameOverScreen", hud, 0, 0, 0);
            GameOverController goc = gameOver.AddComponent<GameOverController>();
            goc.m_buttonAudioClip = gc.m_buttonAudioClip;
            goc.m_scoreTM = Text("GameOverScore", gameOver.transform, 0, 0.05f, 0.5f, "");
            goc.m_bestScoreTM = Text("GameOverBest", gameOver.transform, 0, 0.02f, 0.5f, "");
            HudButton("ReplayButton", gameOver.transform, 0, -0.1f, "Replay");
            HudButton("ShareButton", gameOver.transform, -0.22f, -0.2f, "Share");
            HudButton("RateButton", gameOver.transform, 0, -0.2f, "Rate");
            HudButton("GlobalScoresButton", gameOver.transform, 0.22f, -0.2f, "Global scores");
            HudButton("AchievementsButton", gameOver.transform, -0.12f, -0.3f, "Achievements");
            HudButton("StoreButton", gameOver.transform, 0.12f, -0.3f, "Store");
            gameOver.SetActive(false);
            gc.m_gameOverScreen = gameOver;

            // The pause screen is a root object turned into a prefab. Its ScreenAnchor places each
            // copy made during play 0.05 up and 0.45 ahead of the camera, and its CloseButton sits
            // just under the Paused text.
            GameObject pause = Text("PauseScreen", null, 0, 0, 0, "Paused").gameObject;
            pause.AddComponent<HelpScreenController>().m_buttonAudioClip = gc.m_buttonAudioClip;
            pause.AddComponent<ScreenAnchor>().m_localPosition = new Vector3(0, 0.05f, 0.45f);
            Button("CloseButton", pause.transform, 0, -0.05f, 0, 0.03f, "Close");
            Engine.MakePrefab(pause);
            gc.m_pauseScreenPrefab = pause;

            Make("TGCustomAds", null, 0, 0, 0, "TGCustomAds").AddComponent<TGCustomAds>();

            // One controller is shared by both runners. Slot i names the state for RunningState
            // value i, so 1 is Running and 10 is Hit, while slots 2, 8 and 9 stay empty.
            RuntimeAnimatorController runnerAnimations = new RuntimeAnimatorController { m_parameter = "RunningState" };
            string[] states = { "Idle", "Running", "", "Sliding", "Jumping", "FallOver", "Falling", "Flying", "", "", "Hit" };
            for (int i = 0; i < states.Length; i++)
            {
                runnerAnimations.m_states[i] = states[i];
            }
            // Two runners that differ only in name and share the same score text, coin target,
            // follower and power bars.
            gc.m_characters = new GameObject[2];
            for (int i = 0; i < gc.m_characters.Length; i++)
            {
                GameObject runner = Make("Runner" + (i + 1), null, 0, 0, 0, "Player");
                // A 0.3 by 0.6 by 0.3 body whose centre is lifted 0.3, so its bottom rests at y 0.
                CharacterController cc = runner.AddComponent<CharacterController>();
                cc.center = new Vector3(0, 0.3f, 0);
                cc.size = new Vector3(0.3f, 0.6f, 0.3f);
                runner.AddComponent<Animator>().runtimeAnimatorController = runnerAnimations;
                PlayerControl pc = runner.AddComponent<PlayerControl>();
                pc.m_scoreTextMesh = scoreText;
                pc.m_goldCoinAnimateTarget = coinTarget;
                pc.m_follower = follower;
                pc.m_powerBarsLoaded = bars;
                pc.m_jet = Make("Jet", runner.transform, 0, 0.3f, -0.1f);
                pc.m_playerBody = Make("Body", runner.transform, 0, 0.3f, 0);
                pc.m_playerBody.AddComponent<Renderer>();
                // A 0.8 by 0.6 by 0.8 trigger box around the body. Session.Touch sends it
                // OnTriggerEnter before the runner gets anything.
                pc.m_magneticPowerTrigger = Make("MagnetTrigger", runner.transform, 0, 0.3f, 0);
                pc.m_magneticPowerTrigger.AddComponent<MagneticPowerTrigger>();
                Box(pc.m_magneticPowerTrigger, 0.8f, 0.6f, 0.8f, true);
                // Each clip name feeds the field at the same position in the assignments below, so
                // the two lists must change together.
                string[] clips = { "HitWall", "HitCycle", "HitTrafficCones", "Jump", "Slide", "GoldCoin", "Turn", "JumpStepped", "PowerPickup", "ZombieShout" };
                pc.m_hitWallAudioClip = Clip(clips[0]);
                pc.m_hitCycleAudioClip = Clip(clips[1]);
                pc.m_hitTrafficConesAudioClip = Clip(clips[2]);
                pc.m_hitJumpAudioClip = Clip(clips[3]);
                pc.m_hitSlideAudioClip = Clip(clips[4]);
                pc.m_goldCoinAudioClip = Clip(clips[5]);
                pc.m_turnAudioClip = Clip(clips[6]);
                pc.m_jumpSteppedAudioClip = Clip(clips[7]);
                pc.m_powerPickupAudioClip = Clip(clips[8]);
                pc.m_zombieShoutAudioClip = Clip(clips[9]);
                gc.m_characters[i] = runner;
            }

            // Road types: 1 straight, 2 turn left, 3 turn right, 4 T-junction, 5 environment separator.
            List<GameObject> roads = new List<GameObject>();
            // Pool 1 holds 16 pieces: 10 straights of length 20, plus two left turns, two right
            // turns and two T-junctions, all of length 4. Pool 2 holds two separators of half
            // length, 10.
            for (int i = 0; i < 10; i++)
            {
                roads.Add(Road(RoadType.kType1, RoadLength, new[] { Direction.kNorth }, null));
            }
            for (int i = 0; i < 2; i++)
            {
                roads.Add(Road(RoadType.kType2, TurnLength, new[] { Direction.kWest }, "TurnArea"));
                roads.Add(Road(RoadType.kType3, TurnLength, new[] { Direction.kEast }, "TurnArea"));
            }
            for (int i = 0; i < 2; i++)
            {
                roads.Add(Road(RoadType.kType4, TurnLength, new[] { Direction.kWest, Direction.kEast }, "TShapeTurnArea"));
            }
            gc.m_roadsLoaded1 = roads.ToArray();
            gc.m_roadsLoaded2 = new[] { Road(RoadType.kType5, RoadLength / 2, new[] { Direction.kNorth }, null), Road(RoadType.kType5, RoadLength / 2, new[] { Direction.kNorth }, null) };
            // Type lists by role. The straights include the separator type, the turns are types 2
            // and 3, and the T-junction is type 4.
            gc.m_roadsStraights = new[] { RoadType.kType1, RoadType.kType5 };
            gc.m_roadsRotating = new[] { RoadType.kType2, RoadType.kType3 };
            gc.m_roadsTShapes = new[] { RoadType.kType4 };
            gc.m_roadsEnvSeperators = new[] { RoadType.kType5 };
            gc.m_maxTypeAdded = RoadType.kType5;
            RoadType[] envRoads = { RoadType.kType1, RoadType.kType2, RoadType.kType3, RoadType.kType4 };
            HurdleType[] envHurdles = { HurdleType.kType1, HurdleType.kType2, HurdleType.kType3, HurdleType.kType4, HurdleType.kType5, HurdleType.kType6 };
            // The chained assignment makes all five environments share one array instance for
            // roads and one for hurdles, so changing an element through one changes it for all.
            gc.m_env1Roads = gc.m_env2Roads = gc.m_env3Roads = gc.m_env4Roads = gc.m_env5Roads = envRoads;
            gc.m_env1Hurdles = gc.m_env2Hurdles = gc.m_env3Hurdles = gc.m_env4Hurdles = gc.m_env5Hurdles = envHurdles;
            // Only environment 1 gets a sequence; the others get empty arrays, not null.
            gc.m_env1Sequences = new[] { 0, 0, 0, 1, 0, 0 };
            gc.m_env2Sequences = gc.m_env3Sequences = gc.m_env4Sequences = gc.m_env5Sequences = new int[0];
            gc.m_changeEnvironmentAfterTiles = 30;

            // Hurdle types: 1 head obstacle, 2 leg obstacle, 3 and 4 barricades, 5 bicycle, 6 zombie, 7 and 8 lamp posts.
            List<GameObject> hurdles = new List<GameObject>();
            // 24 hurdles in all: 3 head and 3 leg obstacles, 2 of each barricade, one bicycle, one
            // zombie and 6 lamp posts on each side. Head obstacles and barricades have trigger
            // boxes. Leg obstacles and the bicycle have solid boxes, so Session.Touch reports them
            // to the runner as collisions.
            for (int i = 0; i < 3; i++)
            {
                hurdles.Add(Hurdle("ObstacleHead", HurdleType.kType1, "ObstacleHead", 0.6f, 0.3f, true));
                hurdles.Add(Hurdle("ObstacleLeg", HurdleType.kType2, "ObstacleLeg", 0.6f, 0.2f, false));
            }
            for (int i = 0; i < 2; i++)
            {
                hurdles.Add(Hurdle("Barricade1", HurdleType.kType3, "Barricade1", 0.6f, 0.4f, true));
                hurdles.Add(Hurdle("Barricade2", HurdleType.kType4, "Barricade2", 0.6f, 0.4f, true));
            }
            // Selects the four barricades by tag prefix and gives each a Rigidbody without
            // gravity.
            foreach (GameObject barricade in hurdles.FindAll(h => h.tag.StartsWith("Barricade")))
            {
                barricade.AddComponent<Rigidbody>().useGravity = false;
            }
            hurdles.Add(Hurdle("Bicycle", HurdleType.kType5, "Bicycle", 0.3f, 0.4f, false));
            // The zombie's parent has no collider. Its Zombie child is a body-sized trigger, and
            // its ZombieKickEnabler is a 1-unit trigger cube 2 units back along local z, each with
            // its own tag.
            GameObject zombie = Hurdle("ZombieHurdle", HurdleType.kType6, "Untagged", 0, 0, false);
            zombie.AddComponent<ZombieController>();
            Box(Make("Zombie", zombie.transform, 0, 0.3f, 0, "Zombie"), 0.3f, 0.6f, 0.3f, true);
            Box(Make("ZombieKickEnabler", zombie.transform, 0, 0.3f, -2f, "ZombieKickEnabler"), 1, 1, 1, true);
            hurdles.Add(zombie);
            for (int i = 0; i < 6; i++)
            {
                // Lamp posts have no collider, so neither tap nor touch reaches them, and only
                // types 7 and 8 tell left from right.
                hurdles.Add(Hurdle("LampPostLeft", HurdleType.kType7, "LampPost", 0, 0, false));
                hurdles.Add(Hurdle("LampPostRight", HurdleType.kType8, "LampPost", 0, 0, false));
            }
            gc.m_hurdlesLoaded = hurdles.ToArray();
            gc.m_maxHurdleTypeAdded = HurdleType.kType8;
            gc.m_leftLampPostType = HurdleType.kType7;
            gc.m_rightLampPostType = HurdleType.kType8;

            // Power i gets PowerType i, so this order must follow the enum's order. Each power
            // floats at y 0.6 with a 0.3 trigger cube and its name as its tag.
            string[] powers = { "MagnetPower", "FlyingPower", "ScoreMultiplierPower", "FastInvisiblePower" };
            gc.m_powersLoaded = new GameObject[powers.Length];
            for (int i = 0; i < powers.Length; i++)
            {
                GameObject power = Make(powers[i], null, 0, 0.6f, 0, powers[i]);
                power.AddComponent<Renderer>();
                Box(power, 0.3f, 0.3f, 0.3f, true);
                power.AddComponent<PowerInfo>().m_type = (PowerType)i;
                gc.m_powersLoaded[i] = power;
            }
            gc.m_maxPowerAllowed = PowerType.kType4;
        }

        /// <summary>
        /// A camera 10 back looks at objects around z 0, and the tabs at z -2 sit nearer the camera
        /// than the tiles.
        /// </summary>
        private static void BuildStore()
        {
            MainCamera(0, 0, -10);
            StoreController store = Make("StoreController", null, 0, 0, 0).AddComponent<StoreController>();
            store.m_buttonAudioClip = Clip("ButtonClick");
            store.m_yTop = 2.5f;
            store.m_yBottom = -2.5f;
            store.m_distanceBetweenLevelScreens = 1.2f;
            store.m_magnetPowerThumbnail = Picture("MagnetPower");
            store.m_flyingPowerThumbnail = Picture("FlyingPower");
            store.m_fastRunPowerThumbnail = Picture("FastRunPower");
            store.m_scoreMultiplierThumbnail = Picture("ScoreMultiplier");
            store.m_coinMultiplierThumbnail = Picture("CoinMultiplier");
            store.m_powerSpawnThumbnail = Picture("PowerSpawn");
            store.m_coinsLeftTM = Text("CoinsLeft", null, 2.5f, 5, 0, "");
            // The shadow is offset 0.02 right, 0.02 down and 0.01 further from the camera, so it
            // lies behind the main text.
            store.m_coinsLeftShadowTM = Text("CoinsLeftShadow", null, 2.52f, 4.98f, 0.01f, "");
            Button("BackButton", null, -2.8f, 5, 0, 0.4f, "Back");
            store.m_coinsPurchaseTab = Button("TabCoinsPurchase", null, -1.5f, 4, -2, 0.4f, "Coins");
            store.m_upgradesTab = Button("TabUpgrades", null, 1.5f, 4, -2, 0.4f, "Upgrades");
            store.m_coinsPurchaseTab.AddComponent<Tab>();
            store.m_upgradesTab.AddComponent<Tab>();

            store.m_tab1Tiles = new GameObject[5];
            store.m_tab2Tiles = new GameObject[5];
            // Five tiles per tab, all built at the origin; nothing in this method spreads them
            // out.
            for (int i = 0; i < 5; i++)
            {
                store.m_tab1Tiles[i] = Button("CoinPack" + (i + 1), null, 0, 0, 0, 0.8f, "Coin Pack " + (i + 1));
                // Each coin pack gets its index, 0 to 4.
                store.m_tab1Tiles[i].AddComponent<BuyCoinTile>().m_index = i;

                // An upgrade tile is tappable through its 6 by 1 box but has no text of its own.
                // Its thumbnail and four texts sit 0.1 nearer the camera than the tile.
                GameObject tile = Make("Tile" + (i + 1), null, 0, 0, 0, "Button");
                tile.AddComponent<ButtonState>();
                Box(tile, 6, 1, 0.1f);
                StoreTile storeTile = tile.AddComponent<StoreTile>();
                storeTile.m_thumbnail = Make("Tile" + (i + 1) + "Thumbnail", tile.transform, -2.5f, 0, -0.1f);
                storeTile.m_thumbnail.AddComponent<Renderer>();
                storeTile.m_titleTM = Text("Tile" + (i + 1) + "Title", tile.transform, -1.5f, 0.2f, -0.1f, "");
                storeTile.m_subTitleTM = Text("Tile" + (i + 1) + "SubTitle", tile.transform, -1.5f, -0.2f, -0.1f, "");
                storeTile.m_coinsTM = Text("Tile" + (i + 1) + "Coins", tile.transform, 2, 0.2f, -0.1f, "");
                storeTile.m_levelTM = Text("Tile" + (i + 1) + "Level", tile.transform, 2, -0.2f, -0.1f, "");
                store.m_tab2Tiles[i] = tile;
            }

            // This screen sits 3 toward the camera, in front of the tiles, and becomes a prefab
            // with its own Close button.
            GameObject notEnough = Text("NotEnoughCoinsScreen", null, 0, 0, -3, "Not enough coins").gameObject;
            Box(notEnough, 6, 3, 0.1f);
            notEnough.AddComponent<HelpScreenController>().m_buttonAudioClip = store.m_buttonAudioClip;
            Button("CloseButton", notEnough.transform, 0, -1, -0.1f, 0.4f, "Close");
            Engine.MakePrefab(notEnough);
            store.m_notEnoughCoinsScreenPrefab = notEnough;

            // Placed like the screen above, but this dialog gets no close button.
            GameObject waiting = Text("WaitingDialog", null, 0, 0, -3, "Please wait...").gameObject;
            Box(waiting, 6, 3, 0.1f);
            waiting.AddComponent<InAppCommunicationWait>();
            Engine.MakePrefab(waiting);
            store.m_waitingDialogPrefab = waiting;
        }

        /// <summary>
        /// Ten name and score rows run from y 3.5 downward in steps of 0.6, with the last at -1.9.
        /// Names sit at x -1.5 and scores at 1.5.
        /// </summary>
        private static void BuildLeaderboard()
        {
            MainCamera(0, 0, -10);
            LeaderboardController board = Make("LeaderboardController", null, 0, 0, 0, "LeaderboardController").AddComponent<LeaderboardController>();
            board.m_buttonAudioClip = Clip("ButtonClick");
            board.m_gameOverSoundAudioClip = Clip("GameOver");
            board.m_completedThumbnail = Picture("Completed");
            board.m_incompletedThumbnail = Picture("Incompleted");
            for (int i = 0; i < 10; i++)
            {
                board.m_names[i] = Text("Name" + (i + 1), null, -1.5f, 3.5f - 0.6f * i, 0, "");
                board.m_scores[i] = Text("Score" + (i + 1), null, 1.5f, 3.5f - 0.6f * i, 0, "");
            }
            string[] buttons = { "ReplayButton", "MenuButton", "AchievementsButton", "StoreButton", "GlobalScoreButton" };
            string[] labels = { "Replay", "Menu", "Achievements", "Store", "Global scores" };
            for (int i = 0; i < buttons.Length; i++)
            {
                // The first two buttons share a row at y -3.5 with x = 2i - 1, giving -1 and 1.
                // The other three go on a lower row at y -4.8 with x = 2i - 6, giving -2, 0 and 2.
                Button(buttons[i], null, i < 2 ? 2 * i - 1 : 2 * i - 6, i < 2 ? -3.5f : -4.8f, 0, 0.25f, labels[i]);
            }
            // The rating screen sits 1 nearer the camera and becomes a prefab, with Rate and Close
            // side by side below the question.
            GameObject rating = Text("RatingScreen", null, 0, 0, -1, "Do you like the game? Rate it!").gameObject;
            rating.AddComponent<RatingScreenController>().m_buttonAudioClip = board.m_buttonAudioClip;
            Button("RateButton", rating.transform, -1, -1, -0.1f, 0.4f, "Rate");
            Button("CloseButton", rating.transform, 1, -1, -0.1f, 0.4f, "Close");
            Engine.MakePrefab(rating);
            board.m_ratingScreenPrefab = rating;
            // GamePlay and Leaderboard each build their own tagged TGCustomAds object.
            Make("TGCustomAds", null, 0, 0, 0, "TGCustomAds").AddComponent<TGCustomAds>();
        }

        private static void BuildAchievements()
        {
            MainCamera(0, 0, -10);
            // The Achievements scene holds only a camera and one untagged controller object.
            Make("AchievementsScreenController", null, 0, 0, 0).AddComponent<AchievementsScreenController>();
        }
    }
}
