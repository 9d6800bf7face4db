/*
 * Opens a URI string through the Windows system launcher without waiting for the result.
 */
namespace UnityPluginForWindowsPhone
{
    public class UriLauncher
    {
        public static void LaunchUri(string uristring)
        {
            // A null or malformed string throws from the Uri constructor; launch success is never
            // checked.
            Windows.System.Launcher.LaunchUriAsync(new System.Uri(uristring));
        }
    }
}
