using UnityEngine;

public abstract class SingletonBehaviour<T> : MonoBehaviour where T: class
{
    /// <summary>
    /// Each closed type T has its own cached instance.
    /// </summary>
    static T gInstance = null;
    
    protected SingletonBehaviour()
    {
    }
    
    public static T Instance 
    {
        get 
        {
            // Since T is only constrained to class, compare as a Unity object so a
            // destroyed object is treated as null.
            if ((gInstance as UnityEngine.Object) == null)
            {
                gInstance = GameObject.FindObjectOfType(typeof(T)) as T;
            }    

            return gInstance;
        }
    }
}
