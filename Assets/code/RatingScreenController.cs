/*
 * Runs a rating pop-up: Back closes it at once, else the first touch on phones, or the left mouse
 * button elsewhere, is followed from press to release. A press marks the tagged button it hits and
 * clicks if sound is on; a release on a still-marked button rates the app or closes the pop-up,
 * and every release then unmarks all buttons. OnDisable resumes the leaderboard.
 */
using UnityEngine;

public class RatingScreenController : MonoBehaviour
{
    public AudioClip m_buttonAudioClip;

    // Update is called once per frame
    void Update()
    {
        // Back button
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            // Destroy takes effect at the end of the frame; returning keeps this frame's press or
            // release from acting on the closing pop-up.
            DestroyObject(gameObject);
            return;
        }
        HandleTouchActions();
    }

    // The leaderboard resumes when this screen is gone, after every Update of the frame, so that it does
    // not take the same Back key again.
    void OnDisable()
    {
        GameObject leaderboardControllerObj = GameObject.FindGameObjectWithTag("LeaderboardController");
        if (leaderboardControllerObj)
        {
            leaderboardControllerObj.GetComponent<LeaderboardController>().ContinueFromPausedState();
        }
    }

    private void HandleTouchActions()
    {
        // Only phone builds read touches; the editor and desktop builds use the left mouse button,
        // with the pointer as the touch point.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
            // Mobile code
            if (Input.touchCount > 0)
            {
                // Only the first touch is followed; other fingers are ignored.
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
        // Casts from the main camera through the screen point and takes the nearest collider
        // within 1000 units.
        Ray intersect = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(intersect, out hit, 1000.0f))
        {
            if (hit.transform.tag.Equals("Button") == true)
            {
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
                // Acts only if this same button took the press: pressing RateButton and releasing
                // over CloseButton does nothing, as CloseButton was never marked.
                if (bs.m_bPressed == true)
                {
                    if (hit.transform.name == "RateButton")
                    {
                        Utilities.GotoRating();
                    }
                    else if (hit.transform.name == "CloseButton")
                    {
                        DestroyObject(gameObject);
                    }
                }
            }
        }
        // Runs after every release, hit or not, so a press dragged off its button and released
        // elsewhere leaves no button marked.
        TouchCanceled(position);
    }

    private void TouchCanceled(Vector3 position)
    {
        // Resets every object tagged Button in the scene, not only this pop-up's; tagged objects
        // without a ButtonState are skipped.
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
}
