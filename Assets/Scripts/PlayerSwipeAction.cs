/// <summary>
/// What the player is doing: running, or a swipe one of four ways.
/// </summary>
public enum PlayerSwipeAction
{
	kRunning,
	kSwipeUp,
	kSwipeDown,
	kSwipeLeft,
	kSwipeRight
}
