/*
 * True only for full Internet access; constrained, local, none or unknown access all give false.
 */
using Xamarin.Essentials;

namespace DormeNex.Model
{
    public static class Tools
    {
        public static bool Network() => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }
}
