/*
 * Keeps, for each RPC method name, a list of estimated payload sizes with the newest first. Only
 * string parameters count: each adds its UTF-16 byte count times 0.001, while other types and
 * nulls add nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Text;

public static class RPC_Cache
{
    public static Dictionary<string, List<float>> RPCMethodSize = new Dictionary<string, List<float>>();

    public static void AddRPC(string pMethodName, object[] pParams)
    {
        if (!RPCMethodSize.ContainsKey(pMethodName))
            RPCMethodSize[pMethodName] = new List<float>();
        // Inserting at index 0 keeps the newest size first; the list is not trimmed here.
        RPCMethodSize[pMethodName].Insert(0, _getParamsSize(pParams));
    }

    static float _getParamsSize(object[] pParams)
    {
        float size = 0;
        if (pParams == null)
            return 0;

        for (int i = 0; i < pParams.Length; i++)
        {
            if (pParams[i] == null)
                continue;

            if (pParams[i].GetType() == typeof(string))
            {
                string str = pParams[i] as string;
                // E.g. "abc" takes 6 bytes in UTF-16 and adds 0.006.
                float strSize = Encoding.Unicode.GetByteCount(str) * 0.001f;
                size += strSize;
            }
        }

        // Logs an error when the total exceeds 250, that is, more than 250,000 bytes of string
        // data by this measure.
        if (size > 250)
            Debug.LogError("#BIG RPC#");

        return size;
    }
}
