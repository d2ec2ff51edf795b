using System;
using UnityEngine;

// Singleton<T>.Get(): 하나뿐인 T 를 돌려준다.
// T 가 MonoBehaviour 면 씬에서 찾고, 없으면 씬 전환에도 남는 GameObject 를 만들어 붙인다. 아니면 그냥 만든다.
public class Singleton<T> : MonoBehaviour where T : class
{
    private static T _instance;

    public static T Get()
    {
        if (_instance != null)
        {
            // 파괴된 MonoBehaviour 는 다시 찾는다.
            UnityEngine.Object unityObject = _instance as UnityEngine.Object;
            if ((object)unityObject == null || unityObject != null)
                return _instance;
        }

        if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
        {
            UnityEngine.Object found = FindObjectOfType(typeof(T));
            if (found == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                found = obj.AddComponent(typeof(T));
            }
            _instance = found as T;
        }
        else
        {
            _instance = (T)Activator.CreateInstance(typeof(T), true);
        }
        return _instance;
    }
}
