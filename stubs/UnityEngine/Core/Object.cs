// Stand-in for UnityEngine.Object (Unity engine): names, destroyed-is-null equality, Instantiate, Destroy, finding.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;
        private readonly int instanceId = ++lastInstanceId;
        private string objectName;
        internal bool destroyed;

        /// <summary>
        /// The name can still be read and written here after the object is destroyed, while Unity
        /// throws MissingReferenceException for a destroyed object.
        /// </summary>
        public string name
        {
            get => this is Component component && component.gameObjectField != null ? component.gameObjectField.name : objectName;
            set
            {
                if (this is Component component && component.gameObjectField != null)
                {
                    component.gameObjectField.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public int GetInstanceID() => instanceId;

        // A destroyed object, and a component made with new instead of AddComponent, compare equal to null.
        private static bool IsNull(Object o) =>
            ReferenceEquals(o, null) || o.destroyed || (o is Component component && component.gameObjectField == null);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjectsOfType<T>();

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Clone(original, parent, (position, rotation));
    }
}
