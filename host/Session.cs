// Does Unity's part for the console: loads the scenes, runs the frames at 30 a second and turns typed
// commands into taps, swipes, touches and keys. After each command it reports the Debug.Log lines that came
// and the screen: the scene's name and the text of each TextMesh that is shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    public class Session
    {
        /// <summary>
        /// One frame's length. Wait converts seconds to frames at the same rate, so wait 1.5 runs
        /// 45 frames and wait 0.01 runs none.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>
        /// Set by the quit command; Program stops reading lines once it is true.
        /// </summary>
        public bool m_bQuit;
        /// <summary>
        /// The collider met at the last touch. The next touch first sends exit messages for it.
        /// </summary>
        private Collider m_touched;
        /// <summary>
        /// Whether the runner itself got OnTriggerEnter for m_touched and so needs OnTriggerExit
        /// later.
        /// </summary>
        private bool m_bTouchedTrigger;

        public Session()
        {
            // Scenes must be registered before the first LoadScene can find GamePlay.
            Scenes.Register();
            Engine.LoadScene("GamePlay");
        }

        public string Run(string line)
        {
            // Splits off only the first word, so "tap Tile 1" gives the command tap and the
            // argument "Tile 1".
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            string error = null;
            // Kept so a command that changed the scene can be noticed below.
            string scene = Engine.loadedLevel;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        error = Tap(argument);
                        break;
                    case "swipe":
                        error = Swipe(argument);
                        break;
                    case "touch":
                        error = Touch(argument);
                        break;
                    case "wait":
                        // Uses the invariant culture, so 0.5 always parses with a dot. A bad
                        // number throws and is reported below as an exception.
                        Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        if (argument != "escape")
                        {
                            // Returns at once, so no frame runs for an unknown key.
                            return Report("unknown key: " + argument);
                        }
                        Engine.PressKey(KeyCode.Escape);
                        Engine.Frame(FrameTime);
                        break;
                    case "look":
                        // look runs no frame and lists every active object with its tag and
                        // position, instead of the texts.
                        return Report(null, true);
                    case "quit":
                        Engine.Quit();
                        m_bQuit = true;
                        break;
                    default:
                        error = "unknown command: " + words[0];
                        break;
                }
                if (scene != Engine.loadedLevel && !m_bQuit)
                {
                    // A new scene is shown once its first frame has run.
                    Engine.Frame(FrameTime);
                }
            }
            catch (Exception e)
            {
                // Any exception, from parsing or from game code run during the frames, becomes the
                // error line, and the screen is still reported.
                error = "exception: " + e.GetType().Name + ": " + e.Message;
            }
            return Report(error);
        }

        public void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 30); i++)
            {
                Engine.Frame(FrameTime);
            }
        }

        // The active objects named NAME that something can hit or meet.
        private static IEnumerable<GameObject> Candidates(string name)
        {
            return Engine.SceneObjects().Where(o => o.name == name && o.activeInHierarchy && o.collider != null && o.collider.enabled);
        }

        /// <summary>
        /// Taps the first matching object at the screen point of its collider's centre. Press and
        /// release happen in separate frames, so scripts see the button go down and then up. A
        /// point behind the camera (z &lt;= 0) or off the screen is refused before any input.
        /// </summary>
        private string Tap(string name)
        {
            GameObject target = Candidates(name).FirstOrDefault();
            if (target == null)
            {
                return "no active object " + name;
            }
            Bounds bounds = target.collider.bounds;
            Vector3 point = Camera.main.WorldToScreenPoint((bounds.min + bounds.max) / 2);
            if (point.z <= 0 || point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height)
            {
                return name + " is not on the screen";
            }
            Engine.PressMouse(point);
            Engine.Frame(FrameTime);
            Engine.ReleaseMouse(point);
            Engine.Frame(FrameTime);
            return null;
        }

        /// <summary>
        /// Drags 120 pixels from the screen centre in the given direction over three frames, with a
        /// halfway move in the middle frame. Any other word is refused before input starts.
        /// </summary>
        private string Swipe(string direction)
        {
            Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Vector3 move = direction == "up" ? new Vector3(0, 120, 0) : direction == "down" ? new Vector3(0, -120, 0)
                : direction == "left" ? new Vector3(-120, 0, 0) : direction == "right" ? new Vector3(120, 0, 0) : Vector3.zero;
            if (move.sqrMagnitude == 0)
            {
                return "swipe up, down, left or right";
            }
            Engine.PressMouse(centre);
            Engine.Frame(FrameTime);
            Engine.MoveMouse(centre + move / 2);
            Engine.Frame(FrameTime);
            Engine.ReleaseMouse(centre + move);
            Engine.Frame(FrameTime);
            return null;
        }

        // The runner meets NAME (the one nearest to it): its magnet trigger first, as a trigger reports every
        // collider that enters it, then the runner, by trigger or by collision. It leaves at the next touch.
        private string Touch(string name)
        {
            // The first active object with PlayerControl is the runner. If there is none, every
            // touch fails with "no active object".
            PlayerControl runner = Engine.SceneObjects().Select(o => o.GetComponent<PlayerControl>())
                .FirstOrDefault(p => p != null && p.gameObject.activeInHierarchy);
            GameObject target = runner == null ? null : Candidates(name)
                .OrderBy(o => Vector3.Distance(o.transform.position, runner.transform.position)).FirstOrDefault();
            if (target == null)
            {
                return "no active object " + name;
            }
            GameObject magnet = runner.m_magneticPowerTrigger;
            // Exits for the previous touch go out before the new enter. The magnet gets one only
            // if it is active now, and the runner only if it got a trigger enter.
            if (m_touched)
            {
                if (magnet.activeInHierarchy)
                {
                    magnet.SendMessage("OnTriggerExit", m_touched);
                }
                if (m_bTouchedTrigger)
                {
                    runner.SendMessage("OnTriggerExit", m_touched);
                }
            }
            m_touched = target.collider;
            m_bTouchedTrigger = m_touched.isTrigger;
            if (magnet.activeInHierarchy)
            {
                magnet.SendMessage("OnTriggerEnter", m_touched);
                // Read again after the magnet's handler runs, since that handler may have changed
                // the collider's isTrigger.
                m_bTouchedTrigger = m_touched.isTrigger;
            }
            if (m_bTouchedTrigger)
            {
                runner.SendMessage("OnTriggerEnter", m_touched);
            }
            else
            {
                // A solid collider reaches the runner as a controller hit instead, and it gets no
                // exit at the next touch.
                runner.SendMessage("OnControllerColliderHit", new ControllerColliderHit(runner.GetComponent<CharacterController>(), m_touched));
            }
            return null;
        }

        /// <summary>
        /// Lists the log lines taken from Engine first, then the error, then the scene name. After
        /// that, for each active object in scene order, it shows the text, but only for objects
        /// with a TextMesh and either no renderer or an enabled one. With look it lists every
        /// active object instead.
        /// </summary>
        public string Report(string error, bool look = false)
        {
            StringBuilder text = new StringBuilder();
            foreach (string line in Engine.TakeLog())
            {
                text.Append("log: ").Append(line).Append('\n');
            }
            if (error != null)
            {
                text.Append("error: ").Append(error).Append('\n');
            }
            text.Append("screen: ").Append(Engine.loadedLevel).Append('\n');
            foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
            {
                TextMesh textMesh = go.GetComponent<TextMesh>();
                if (look)
                {
                    text.Append("  ").Append(go.name).Append(" [").Append(go.tag).Append("] ").Append(go.transform.position).Append('\n');
                }
                else if (textMesh != null && (go.renderer == null || go.renderer.enabled))
                {
                    text.Append("  ").Append(go.name).Append(": ").Append(textMesh.text).Append('\n');
                }
            }
            return text.ToString();
        }
    }
}
