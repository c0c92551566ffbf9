// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField.transform;

        public string tag
        {
            get => gameObjectField.tag;
            set => gameObjectField.tag = value;
        }

        public bool CompareTag(string tag) => gameObjectField.CompareTag(tag);

        public T GetComponent<T>() => gameObjectField.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            gameObjectField.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            gameObjectField.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null) => gameObjectField.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField != value)
                {
                    enabledField = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => gameObjectField != null && gameObjectField.activeInHierarchy && enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle as the engine sees it: Awake ran, OnEnable is in effect, Start ran.
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public static void print(object message) => Debug.Log(message);
    }
}
