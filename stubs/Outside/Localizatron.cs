// Replacement of the Localizatron localisation component: SetLanguage(code) loads that language's
// file (Resources/Languages/<code>.txt, lines "key=value", shipped with the project's code);
// Translate(key) returns its text, Translate(key, name, value) fills the placeholder {name}.
using System.Collections.Generic;
using UnityEngine;

public class Localizatron : MonoBehaviour
{
    readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

    public bool SetLanguage(string language)
    {
        var asset = Resources.Load<TextAsset>("Languages/" + language);
        if (asset == null)
        {
            Debug.LogError("no language file for " + language);
            return false;
        }
        m_Texts.Clear();
        foreach (var line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0) m_Texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
        }
        return true;
    }

    /// <summary>A key without a text comes back as it is.</summary>
    public string Translate(string key)
    {
        string text;
        return m_Texts.TryGetValue(key, out text) ? text : key;
    }

    public string Translate(string key, string name, string value)
    {
        var text = Translate(key);
        return name == null ? text : text.Replace("{" + name + "}", value);
    }
}
