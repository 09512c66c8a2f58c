/*
 * Gives one static instance per type T. The first object to Awake becomes Instance, also reachable
 * as _, and any later one logs an error and destroys its GameObject. Before that first Awake, both
 * properties return null.
 */
using UnityEngine;

public class zfMonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
            return zfMonoBehaviourSingleton<T>.instance;
		}
	}

	public static T @_
	{
		get
		{
            return zfMonoBehaviourSingleton<T>.instance;
		}
	}

    public zfMonoBehaviourSingleton()
    {
    }

	protected virtual void Awake()
	{
	    if(zfMonoBehaviourSingleton<T>.instance != null && this as T != zfMonoBehaviourSingleton<T>.instance)
	    {
	        Debug.LogError("zfMonoBehaviourSingleton Awake with instance != null. GO: " + gameObject.name);
	        Destroy(gameObject);
            return;
	    }
        zfMonoBehaviourSingleton<T>.instance = this as T;
	}
}
