using UnityEngine;

/// <summary>
/// The one instance of T in the loaded scenes.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T inst;

    public static T Inst
    {
        get
        {
            if (inst == null)
            {
                inst = (T)FindObjectOfType(typeof(T));
            }
            return inst;
        }
    }
}

/// <summary>
/// Like SingletonMonoBehaviour, but when none exists it makes its own object, kept across scene
/// loads.
/// </summary>
public class PersistentSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    public static new T Inst
    {
        get
        {
            if (SingletonMonoBehaviour<T>.Inst == null)
            {
                var obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                obj.AddComponent<T>();
            }
            return SingletonMonoBehaviour<T>.Inst;
        }
    }
}
