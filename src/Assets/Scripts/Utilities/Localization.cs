using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class Localization
{
    public enum Language
    {
        EN = 0,
        FR = 10,
        IT = 20,
        DE = 30,
        ES = 40,
        RU = 50,

        JA = 60,
        KO = 70,
        ZH = 80,
        PT = 100,
        BR = 110,
        NL = 120,
        CZ = 130
    }

	private static Dictionary<string, StringTable> m_tables = new Dictionary<string, StringTable>();
    private static string s_localizationRootDir = string.Empty;

    /// <summary>
    /// Adds to the existing tables without clearing them, so call Clear before loading again.
    /// </summary>
    public static void Init(string localizationDirectory)
    {
        s_localizationRootDir = localizationDirectory;
        try
        {
            UnityEngine.Object[] locs = Resources.LoadAll(localizationDirectory, typeof(TextAsset));
            if (locs == null || locs.Length < 1)
            {
                DebugUtils.Log("Cannot init localization tables at path " + localizationDirectory);
                return;
            }
            foreach (var loc in locs)
            {
                // отбрасываем тип файла гайда
                if (loc.name.ToLower() == "guide")
                    continue;

                try
                {
                    StringTable tnew = new StringTable();
                    tnew.Load(loc as TextAsset);

                    // A duplicate table name throws here. It is logged below as a parse error, and
                    // the first table is kept.
                    m_tables.Add(loc.name, tnew);
                }
                catch (Exception ex)
                {
                    LOG.LogError("error parsing localization file " + loc.name);
                    LOG.LogError(ex.ToString());
                    continue;
                }
            }
        }
        catch (Exception ex)
        {
            DebugUtils.LogError(ex.ToString());
        }
    }

    public static void Clear()
    {
        m_tables.Clear();
    }

    public static void Init(XmlDocument doc)
    {
        m_extLocKit = doc;

        // The root element must be "Localization". Without it cur is null and the next line
        // throws.
        XmlNode cur = m_extLocKit.SelectSingleNode("Localization");
        XmlNodeList children = cur.ChildNodes;
        foreach (XmlNode node in children)
        {
            string tname = node.Name;
            // отбрасываем тип файла гайда
            if (tname.Contains(".srt") || tname == "strategy_guide")
                continue;

            // Only a leading prefix is stripped: "table_common" is stored as "common".
            if (tname.IndexOf("table_") == 0)
                tname = tname.Substring("table_".Length);

            StringTable tnew = new StringTable();
            tnew.Load(node);

            // Unlike the resource loader, a duplicate name here throws out of Init.
            m_tables.Add(tname, tnew);
        }
    }

	private static XmlDocument m_extLocKit = null;

    public static XmlDocument extLocKit { get { return m_extLocKit; } }

	public static string GetString(string key)
	{
	    return GetString(key, "common");
	}

	public static string GetString(string key, string table)
	{
		// A missing table returns the message text itself in place of a translation, rather than
		// throwing.
		if (!m_tables.ContainsKey(table))
		{
            string s = "Localization do not containt " + table + " table.";
            DebugUtils.Log(s);
		    return s;
		}

        string s1 = string.Empty;
        try
        {
            if (s1 == string.Empty)
            {
                s1 = m_tables[table].GetString(key);    
            }

            // An empty translation counts as a missing key and falls through to the "$No str"
            // placeholder.
            if (s1 == string.Empty) { throw new Exception("Key not found."); }
            return s1;
        }
        catch (Exception)
        {
            string s2 = "$No str " + key + " in #" + table + ".";
            DebugUtils.Log(s2);
            return s2;
        }

    }

    public static Dictionary<string, string>.KeyCollection TableKeys(string table)
    {
        if (!m_tables.ContainsKey(table))
        {
            DebugUtils.Log("Localization do not containt " + table + " table.");
            // Callers get null, not an empty collection, for an unknown table.
            return null;
        }

        return m_tables[table].keys;
    }

    public static string rootDirectory { get { return s_localizationRootDir; } }

    public static Language currentLanguage
    {
        get { return s_curLanguage; }
        set
        {
            s_curLanguage = value;
            // Only JA and ZH switch to the Asian parser. KO and every other language use the Latin
            // one.
            switch (s_curLanguage)
            {
                case Language.JA:
                case Language.ZH:
                    TextMeshExtensions.LANG_PARSER = TextMeshExtensions.DoParseAsian;
                    break;
                default:
                    TextMeshExtensions.LANG_PARSER = TextMeshExtensions.DoParseLatin;
                    break;
            }
        }
    }
    private static Language s_curLanguage = Language.EN;
}
