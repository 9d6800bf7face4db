/// <summary>
/// Reads from saved preferences whether sound is on, which it is when never saved.
/// </summary>
public class SoundManager
{
    public static bool IsSoundEnabled()
    {
        return PreviewLabs.PlayerPrefs.GetBool("SoundEnabled", true);
    }
}
