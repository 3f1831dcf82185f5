/*
 * Reads the translation file that ships in Resources as the text asset "translate". Each section
 * starts with a [Name] line, named after a language as Translate.Lang.system_name gives it, and
 * holds KEY=value lines; the value is everything after the first "=". Other lines are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class IniParser
{
    Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

    public IniParser()
    {
        TextAsset asset = (TextAsset)Resources.Load("translate", typeof(TextAsset));
        Dictionary<string, string> section = null;

        foreach (string raw_line in asset.text.Split('\n'))
        {
            string line = raw_line.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                section = new Dictionary<string, string>();
                sections[line.Substring(1, line.Length - 2)] = section;
            }
            else if (section != null && line.IndexOf('=') > 0)
            {
                int eq = line.IndexOf('=');
                section.Add(line.Substring(0, eq), line.Substring(eq + 1));
            }
        }
    }

    /// <summary>
    /// The keys of a section in file order; a section the file lacks has none.
    /// </summary>
    public string[] EnumSection(string section)
    {
        List<string> keys = new List<string>();
        if (sections.ContainsKey(section)) keys.AddRange(sections[section].Keys);
        return keys.ToArray();
    }

    public string GetSetting(string section, string key)
    {
        return sections[section][key];
    }
}
