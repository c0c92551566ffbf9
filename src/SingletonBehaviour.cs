using UnityEngine;

/// <summary>
/// This behaviour creates a singleton instance of MonoBehaviour object
/// Instance can be queried trough static property via SingletonBehaviour<Type>.Instance.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T Instance { get; private set; }
    public bool DontDestroyOnLoad = false;
    /// <summary>
    /// Subclasses that override Awake must call base.Awake or they never register.
    /// </summary>
    public virtual void Awake()
    {
        // A later copy destroys its whole GameObject, including any other components on it, so the
        // first registered instance stays.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        if (Instance == null)
        {
            Instance = this as T;

            if (DontDestroyOnLoad)
            {
                // Unity only keeps this across loads when the object is a scene root.
                DontDestroyOnLoad(Instance);
            }
        }
    }
}
