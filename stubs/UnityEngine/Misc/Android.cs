// Stand-in for UnityEngine.RuntimePlatform, AndroidJavaObject and AndroidJavaClass (Unity engine): Java calls exist only on Android, so they throw here.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only four of Unity's platform values are listed.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new NotSupportedException("AndroidJavaObject '" + className + "' needs Android.");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) =>
            throw new NotSupportedException("AndroidJavaObject needs Android.");

        public FieldType GetStatic<FieldType>(string fieldName) =>
            throw new NotSupportedException("AndroidJavaObject needs Android.");

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
