/*
 * Keeps a pause flag that ContinueFromPausedState clears.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    private bool m_bPause = false;

    public void ContinueFromPausedState()
    {
        m_bPause = false;
    }
}
