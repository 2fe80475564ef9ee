/*
 * Keeps the in-memory list of profiles and the index of the current one, and manages their files
 * in a single save directory. Load rebuilds the list from the .xml files there, deleting and
 * recording files that fail to load, and makes sure one profile is marked current. Save writes
 * every profile, while Remove and Clear also delete files. The current property relies on
 * SetCurrent, Remove and Load keeping m_CurrentIndex in range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Profiles
{
    /// <summary>
    /// Each profile file records this value, and Profile.Load compares it as text; a file with any
    /// other value is discarded.
    /// </summary>
    public const int Version = 1;

    private static List<Profile> m_Profiles = new List<Profile>();
    private static int m_CurrentIndex = 0;
    /// <summary>
    /// Holds the file names, without extension, of the profiles Load deleted; nothing here clears
    /// it, so it grows across Load calls.
    /// </summary>
    private static List<string> m_corruptProfiles = new List<string>();

    public static Profile current
    {
        get
        {
			if (m_Profiles.Count > 0)
				return m_Profiles[m_CurrentIndex];

			return null;
        }
    }

    public static bool AddProfile(string name, bool asCurrent)
    {
		Profile profile = new Profile(name);
		return Add (profile, asCurrent);
    }

	public static bool Add(Profile profile, bool asCurrent)
	{
		for (int i = 0; i < m_Profiles.Count; i++)
		{
			if (m_Profiles[i].name == profile.name)
			{
				return false;
			}
		}

		// Clears every other profile's flag but leaves m_CurrentIndex where it was, so current
		// returns the profile at the old index until SetCurrent is called.
		if (asCurrent)
		{
			for (int i = 0; i < m_Profiles.Count; i++)
			{
				m_Profiles[i].isCurrent = false;
			}
		}

		profile.isCurrent = asCurrent;
		m_Profiles.Add (profile);

		return true;
	}

    public static List<string> GetProfileNames()
    {
        List<string> rslt = new List<string>();

        for (int i = 0; i < m_Profiles.Count; i++)
        {
            Profile p = m_Profiles[i];
            rslt.Add(p.name);
        }
        return rslt;
    }

    public static void SetCurrent(string name)
    {
        for (int i = 0; i < m_Profiles.Count; i++)
        {
            if (m_Profiles[i].name == name)
            {
                Profile p = m_Profiles[i];
                p.isCurrent = true;
                m_CurrentIndex = i;
            }
            else
            {
                m_Profiles[i].isCurrent = false;
            }
        }
    }

    public static void Remove(string name)
    {
        for (int i = 0; i < m_Profiles.Count; i++)
        {
            if (m_Profiles[i].name == name)
            {
                Profile p = m_Profiles[i];
                m_Profiles.Remove(p);
                // && binds tighter than ||. With profiles A, B and C and index 2, removing A (i =
                // 0) moves the index to 1, which is still C; removing C leaves Count 2 equal to
                // the index, which then drops to 1.
                if (i < m_CurrentIndex || m_CurrentIndex == m_Profiles.Count && m_CurrentIndex > 0)
                    m_CurrentIndex--;

                try
                {
                    // The file is deleted as well; a failure is only logged, and the profile stays
                    // out of the list.
                    File.Delete(GetSavePath() + "/" + name + ".xml");
                }
                catch (Exception e)
                {
					DebugUtils.Log(e.ToString());
                }

                break;
            }
        }
    }

	/// <summary>
	/// Each profile's save file is deleted as well, through Remove.
	/// </summary>
	public static void Clear()
	{
		while (m_Profiles.Count > 0)
		{
			Remove(m_Profiles[0].name);
		}

		m_CurrentIndex = 0;
	}

	public static void ApplyCurrent()
	{
		for (int i = 0; i < m_Profiles.Count; i++)
		{
			if (m_Profiles[i].isCurrent)
			{
				m_Profiles[i].Apply();
			}
		}
	}
	
	public static string GetSavePath()
	{
		string path = string.Empty;		
		path = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "/" + App.COMPANY_NAME + "/" + App.PRODUCT_NAME;
		if (App.SURVEY)
		{
			path += "_Survey";
		}
		else if (App.COLLECTORS_EDITION)
		{
			path += "_CE";
		}
		
		if (path.Length > 0 && !Directory.Exists(path))
		{
			Directory.CreateDirectory (path);
		}
		return path;
	}

	public static void Save()
	{		
		for (int i = 0; i < m_Profiles.Count; i++)
		{
			m_Profiles[i].Save ();
		}
	}

	public static List<string> corruptProfiles
	{
		get {return m_corruptProfiles;}
	}

	public static bool Load()
	{
		m_Profiles.Clear ();

		string savePath = GetSavePath ();
		Debug.Log ("save path is " + savePath);

		string[] files = Directory.GetFiles (savePath);

		bool haveCurrent = false;
		int index = 0;
		foreach (string file in files)
		{
			Profile tmpProfile = new Profile();
			// Only paths whose first occurrence of .xml sits at the very end are loaded; other
			// files are ignored.
			if (file.IndexOf (".xml") == file.Length - 4)
			{
				if (tmpProfile.Load (file))
				{
					m_Profiles.Add (tmpProfile);
					if (tmpProfile.isCurrent)
					{
						haveCurrent = true;
						m_CurrentIndex = index;
					}
					// Counts only successful loads, so m_CurrentIndex matches positions in
					// m_Profiles.
					++index;
				}
				else
				{
					FileInfo fi = new FileInfo(file);
					m_corruptProfiles.Add (fi.Name.Substring(0, fi.Name.LastIndexOf(".")));
					DebugUtils.Log(m_corruptProfiles[m_corruptProfiles.Count - 1]);
					// Any failed load, including a version mismatch, deletes the file.
					File.Delete (file);
				}
			}
		}

		// When profiles loaded but none is flagged current, the first one becomes current.
		if (m_Profiles.Count > 0 && !haveCurrent)
		{
			m_CurrentIndex = 0;
			current.isCurrent = true;
			haveCurrent = true;
		}

		// Returns false only when no profile loaded.
		return m_Profiles.Count > 0 && haveCurrent;
	}
}
