// Stand-in for Xamarin.Essentials: the device's connection (Internet unless the platform stand-in turns it off)
// and its vibrator (a device: does nothing).
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; internal set; } = NetworkAccess.Internet;
    }

    public static class Vibration
    {
        /// <summary>
        /// Vibrates nothing, unlike Xamarin.Essentials.
        /// </summary>
        public static void Vibrate(TimeSpan duration)
        {
        }
    }
}
