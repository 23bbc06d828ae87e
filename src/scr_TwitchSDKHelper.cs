/*
 * Wraps the OwnershipCheck export of TwitchSDKHelper.dll. The constructor stores client, vendor
 * and version in static fields, so every instance's call uses the values of the last instance
 * built with them. Call_SDKOwnershipCheck returns the native result, or -4 if the call throws, for
 * example when the DLL or its entry point cannot be loaded.
 */
using ExitGames.Client.Photon;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class scr_TwitchSDKHelper
{
    private static string Client_Id;
    private static string Vendor_Id;
    private static string Game_Version;

    /// <summary>
    /// Each string is marshalled as an ANSI C string (LPStr).
    /// </summary>
    [DllImport("TwitchSDKHelper.dll")]
    private static extern int OwnershipCheck([MarshalAs(UnmanagedType.LPStr)] string cli, [MarshalAs(UnmanagedType.LPStr)] string ven, [MarshalAs(UnmanagedType.LPStr)] string gamevers);
    /// <summary>
    /// Leaves the static fields as the last three-argument construction set them, or null if there
    /// was none.
    /// </summary>
    public scr_TwitchSDKHelper() { }
    public scr_TwitchSDKHelper(string c, string v, string g)
    {
        Client_Id = c;
        Vendor_Id = v;
        Game_Version = g;
    }

    public int Call_SDKOwnershipCheck()
    {
        try
        {
            int output = OwnershipCheck(Client_Id, Vendor_Id, Game_Version);
            return output;
        }
        catch (Exception)
        {
            return -4;
        }
    }
}
