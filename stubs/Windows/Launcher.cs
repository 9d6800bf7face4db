// Plain stand-in for the phone's URI launcher (Windows.System.Launcher): the URI is only logged.
using System;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            UnityEngine.Debug.Log("Launcher: " + uri);
            return Task.FromResult(true);
        }
    }
}
