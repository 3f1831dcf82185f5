// Stand-in for the Prime31 plugins' shared types: P31Error and Utils.logObject.
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
    public class P31Error
    {
        public string message;

        public override string ToString()
        {
            return message;
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(obj as string ?? JsonConvert.SerializeObject(obj));
        }
    }
}
