/*
 * Exposes the scene's DefaultFXBundles component through a static accessor that searches for it on
 * first use and caches it; while none exists, each access searches again.
 */
using System.Collections.Generic;
using FullInspector;

public class DefaultFXBundles : BaseBehavior
{
    private static DefaultFXBundles gInstance;
    public static DefaultFXBundles Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<DefaultFXBundles>();
            }
            return gInstance;
        }
    }

    public Dictionary<string, FXBundle> m_FXBundles;
}
