/*
 * Holds a button's pressed flag, raised by TouchDown and lowered by TouchUp, and its selection
 * state, which starts unselected.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
    public bool m_bPressed = false;
    public int m_state = 2;

    public void TouchDown()
    {
        m_bPressed = true;
    }

    public void TouchUp()
    {
        m_bPressed = false;
    }

    // 1: selected, 2: not selected.
    public void SetState(int state)
    {
        m_state = state;
    }
}
