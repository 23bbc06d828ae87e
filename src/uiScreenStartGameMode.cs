/*
 * Screen whose focus handler only writes its own name to the error log.
 */
using UnityEngine;

public class uiScreenStartGameMode : uiScreen
{
    public override void OnSetFocus()
    {
        Debug.LogError("uiScreenStartGameMode");
    }
}
