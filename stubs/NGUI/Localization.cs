// Stand-in for NGUI's Localization: the text table Resources/Localization (a KEY column, then one column a language).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static string[] header;
    static Dictionary<string, string[]> rows;
    static string current;

    static void Load()
    {
        if (rows != null) return;
        rows = new Dictionary<string, string[]>();
        string[] lines = Resources.Load<TextAsset>("Localization").text.Replace("\r", "").Split('\n');
        header = ReadLine(lines[0]);
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0) continue;
            string[] fields = ReadLine(lines[i]);
            rows[fields[0]] = fields;
        }
    }

    // Comma-separated fields; a field in quotes may hold commas, and "" stands for a quote.
    static string[] ReadLine(string line)
    {
        var fields = new List<string>();
        var field = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
            else if (c == '"') quoted = !quoted;
            else if (c == ',' && !quoted) { fields.Add(field.ToString()); field.Clear(); }
            else field.Append(c);
        }
        fields.Add(field.ToString());
        return fields.ToArray();
    }

    public static string[] knownLanguages
    {
        get
        {
            Load();
            return header[1..];
        }
    }

    /// <summary>Only a language of the table is taken; the first is used until one is set.</summary>
    public static string language
    {
        get { Load(); return current ?? header[1]; }
        set { Load(); if (System.Array.IndexOf(header, value) > 0) current = value; }
    }

    /// <summary>The key itself where the table has no text for it.</summary>
    public static string Get(string key)
    {
        Load();
        int col = System.Array.IndexOf(header, language);
        string[] row;
        return rows.TryGetValue(key, out row) && col < row.Length ? row[col] : key;
    }
}
