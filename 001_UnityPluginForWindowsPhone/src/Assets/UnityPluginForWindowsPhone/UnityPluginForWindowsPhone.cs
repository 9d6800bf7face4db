namespace UnityPluginForWindowsPhone
{
    public class UriLauncher
    {
        public static void LaunchUri(string uristring)
        {
        }
    }
}
