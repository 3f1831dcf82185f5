// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass, the bridge to Java. This machine is
// no Android device, so, as in Unity off Android, making one fails and callers take their error path.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected AndroidJavaObject(string className)
        {
            throw new PlatformNotSupportedException("No Java virtual machine: cannot reach " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
