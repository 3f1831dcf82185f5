// Stand-in for the Unity engine: TextMesh, a text in the world whose renderer bounds follow the text's length.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        // Layout of the stand-in: each glyph is half a unit wide and a line is one unit high,
        // anchored at the upper left like a new TextMesh.
        private const float GlyphWidth = 0.5f;
        private const float LineHeight = 1f;
        private static readonly Regex RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        public string text = "";
        public Color color = Color.white;

        internal void LocalBox(out Vector3 min, out Vector3 max)
        {
            string[] lines = RichTextTag.Replace(text ?? "", "").Replace("\r", "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            min = new Vector3(0f, -lines.Length * LineHeight, 0f);
            max = new Vector3(longest * GlyphWidth, 0f, 0f);
        }
    }
}
