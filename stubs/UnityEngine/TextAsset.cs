// Stand-in for the Unity engine: TextAsset, a file from the Resources folder.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] data)
        {
            object_name = name;
            this.data = data;
        }

        // UTF-8, a byte order mark left out.
        public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }

        public byte[] bytes { get { return data; } }
    }
}
