/*
 * Runs callbacks and coroutines for callers that are not MonoBehaviours, hosting them on a lazily
 * created persistent CoroutineManager object or, when asked, on a fresh non-persistent one.
 */
using UnityEngine;
using System.Collections;

public class CoroutineManager : MonoBehaviour 
{
	//singleton class
	private static CoroutineManager mSingleton;

	private static CoroutineManager Get(bool dontdestroyonload)
	{
		if (dontdestroyonload)
		{
			if (mSingleton == null)
			{
				GameObject go = new GameObject("CoroutineManager");
				mSingleton = go.AddComponent<CoroutineManager>();
				DontDestroyOnLoad(mSingleton);
			}

			return mSingleton;
		}
		else
		{
			// Each non-persistent request creates a new GameObject and component.
			GameObject go = new GameObject("CoroutineManager");
			return go.AddComponent<CoroutineManager>();
		}
	}

	public delegate void Callback();
	public static void PerformWithDelay(Callback callback, float delay, bool dontdestroyonload = true)
	{
		// Near-zero delays run the callback synchronously, without creating any host.
		if (delay < float.Epsilon)
		{
			callback();
			return;
		}

		CoroutineManager instance = Get(dontdestroyonload);
		instance.StartCoroutine(instance._PerformWithDelay(callback, delay));
	}

	public static void Perform(Callback callback, bool dontdestroyonload = true)
	{
		CoroutineManager instance = Get(dontdestroyonload);
		// Unlike a zero delay in PerformWithDelay, this always defers the callback through a
		// coroutine.
		instance.StartCoroutine(instance._PerformWithDelay(callback, 0));
	}

	public static void Perform(IEnumerator coroutine, bool dontdestroyonload = true)
	{
		CoroutineManager instance = Get(dontdestroyonload);
		instance.StartCoroutine(coroutine);
	}

	private IEnumerator _PerformWithDelay(Callback callback, float delay)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	public static Coroutine Start(IEnumerator coroutine, bool dontdestroyonload = true)
	{
		CoroutineManager instance = Get(dontdestroyonload);
		// Returns the Coroutine handle from the host instance that runs it.
		return instance.StartCoroutine(coroutine);
	}
}
