/*
 * Keeps a static reference to the last awakened instance so other code can reach its CanvasGroup
 * through Instance, which is null before any Awake.
 */
using UnityEngine;

public class uiCanvasGroupGameMain : MonoBehaviour
{
    public static uiCanvasGroupGameMain Instance
    {
        get
        {
            return uiCanvasGroupGameMain.guiCanvasGroupGameMain;
        }
    }

    private void Awake()
    {
        uiCanvasGroupGameMain.guiCanvasGroupGameMain = this;
    }

    private static uiCanvasGroupGameMain guiCanvasGroupGameMain;

    public CanvasGroup m_CanvasGroup;
}
