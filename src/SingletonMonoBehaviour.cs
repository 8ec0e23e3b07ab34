using UnityEngine;

/// <summary>
/// A script with one live instance: Instance gives it, finding it in the scene or making it on a new
/// object when there is none. The first instance is kept across scene loads; a second one releases
/// itself through OnReleaseResource.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // Awake of the new component takes it as the instance.
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            OnReleaseResource();
            return;
        }

        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnReleaseResource()
    {
    }
}
