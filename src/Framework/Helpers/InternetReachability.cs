/*
 * Returns the boolean result of a native function statically linked into the player.
 */
using System.Runtime.InteropServices;

public class InternetReachability
{
    [DllImport("__Internal")]
    extern static private bool _connectedToInternet();

    public static bool ConnectedToInternet()
    {
        return _connectedToInternet();
    }
}
