// Stand-in for the Unity engine: WWWForm, a real form body (url-encoded, or multipart once it carries a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private class Field
        {
            public string name;
            public byte[] value;
            public string file_name;
            public string mime_type;
        }

        private List<Field> fields = new List<Field>();
        private bool has_files;
        private string boundary = "----form-" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            // A null value becomes an empty field here. Unity's WWWForm passes the value to
            // Encoding.GetBytes, which throws ArgumentNullException on null.
            fields.Add(new Field { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            has_files = true;
            fields.Add(new Field { name = fieldName, value = contents, file_name = fileName ?? fieldName + ".dat",
                                   mime_type = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = has_files ? "multipart/form-data; boundary=" + boundary
                                                   : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                if (!has_files)
                {
                    List<string> pairs = new List<string>();
                    foreach (Field f in fields)
                        pairs.Add(WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)));
                    byte[] text = Encoding.UTF8.GetBytes(string.Join("&", pairs));
                    body.Write(text, 0, text.Length);
                    return body.ToArray();
                }
                foreach (Field f in fields)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
                    if (f.file_name != null) head += "; filename=\"" + f.file_name + "\"\r\nContent-Type: " + f.mime_type;
                    else head += "\r\nContent-Type: text/plain; charset=utf-8";
                    Write(body, head + "\r\n\r\n");
                    body.Write(f.value, 0, f.value.Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(MemoryStream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
