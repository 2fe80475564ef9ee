/*
 * Keeps an ordered list of chapter page names, together with a current and a last-added page
 * index, and can move between them or save and restore the list as a Map XML element. AddPage
 * posts a MapAddPage notification after each real addition. RemovePage shifts both indices so they
 * keep pointing at the same pages. Load replaces the list with what Save wrote. Static helpers
 * record chapter and scene unlock or completion as GameState flags, built from fixed prefixes and
 * suffixes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
 
public class Map 
{
    private const string MAP_STATE_CHAPTER_PREFIX = "map_";
    private const string MAP_STATE_SCENE_PREFIX = "map_scene_";
    private const string UNLOCKED_STR = "_unlocked";
    private const string COMPLETED_STR = "_completed";

	private int m_currentPage = 0;
    private List<string> m_pages = new List<string>();

	private int m_lastAddedPageIdx = -1;
	private string m_lastAddedPage = string.Empty;

	public int currentPage { get { return m_currentPage; } }
	public List<string> pages { get { return m_pages; } }
    public int pagesCount { get { return m_pages.Count; } }

    /// <summary>
    /// Sorting reorders the names alphabetically but leaves currentPage and lastAddedPage
    /// unchanged, so they may then refer to different pages.
    /// </summary>
    public void SortPages()
    {
        m_pages.Sort();
    }
	
	public int lastAddedPage { get { return m_lastAddedPageIdx; } set { m_lastAddedPageIdx = value; } }

    public void AddPage(string pageName)
    {
        // A duplicate name returns here, before any notification is posted.
        if (m_pages.Contains(pageName))
            return;

        m_pages.Add(pageName);

		m_lastAddedPage = pageName;
		// For a non-empty name, the recorded index is that of the name just appended, which is
		// pages.Count - 1. An empty name leaves lastAddedPage unchanged.
		if (m_lastAddedPage.Length > 0) 
		{
			m_lastAddedPageIdx = m_pages.IndexOf(m_lastAddedPage);
            m_lastAddedPage = string.Empty;
		} 
        NotificationCenter.Post("MapAddPage", this, null);
    }

    public void RemovePage(string pageName)
    {
        if (!m_pages.Contains(pageName))
            return;

        int index = m_pages.IndexOf(pageName);
        m_pages.Remove(pageName);
        // && binds tighter than ||, so this steps back when the current page was after the removed
        // one, or when it was the last page and was removed. Example: with pages a,b,c and current
        // 2, removing a gives 1 by the first test and removing c gives 1 by the second.
        if (m_currentPage > index || m_currentPage == m_pages.Count && m_currentPage > 0)
            m_currentPage--;
        if (m_lastAddedPageIdx > index)
            m_lastAddedPageIdx--;
        else if (m_lastAddedPageIdx == index)
            m_lastAddedPageIdx = -1;
    }

	public bool Next()
	{
	    if (m_currentPage < m_pages.Count - 1)
        {
           m_currentPage++;
           return true;
        }
	    return false;
	}
    public bool Prev()
    {
        if (m_currentPage > 0)
        {
            m_currentPage--;
            return true;
        }
        return false;
    }

    public int GetPageIndex(string pageName)
    {
        return m_pages.IndexOf(pageName); 
    }

	public bool GoToPage(int index)
	{
		if (index < 0 || index > m_pages.Count - 1)
		    return false;

	    m_currentPage = index;
        return true;
	}

	public void Save( XmlWriter writer)
	{
        // An empty map writes no element, so Load later finds no Map node and ends with an empty
        // list.
        if (m_pages.Count < 1) return;
        //save chapters
        writer.WriteStartElement("Map");

        writer.WriteAttributeString("CurrentChapter",m_currentPage.ToString());
		writer.WriteAttributeString("LastAddedChapter", m_lastAddedPageIdx.ToString());
        
		string pagesString = string.Empty;
        // Names are joined with commas, so on Load a name that contains a comma comes back as
        // several pages.
        foreach (string pageName in m_pages)
            pagesString += pageName + ",";
        if (pagesString.Length > 0)
        {
            pagesString = pagesString.Substring(0, pagesString.Length - 1);
            writer.WriteAttributeString("Chapters", pagesString);
        }
        writer.WriteEndElement();
	}
	public void Clear()
	{
		m_pages.Clear();
		m_currentPage = 0;
	}

	public void Load( XmlNode node)
	{
	    XmlNode n = node.SelectSingleNode("Map");
		
		// Clear resets the list and the current page but not lastAddedPage, which keeps its
		// previous value when no Map node is present.
		Clear();

		if (n != null)
        {

            m_currentPage = XMLTools.GetAttributeInt(n,"CurrentChapter",0);
			m_lastAddedPageIdx = XMLTools.GetAttributeInt(n,"LastAddedChapter",-1);
            string pages = XMLTools.GetAttributeString(n, "Chapters");

            if (pages != string.Empty)
            {
                string[] pagesName = pages.Split(new[] { ',' });
                foreach (string pageName in pagesName)
                {
                    // A name repeated in the saved list is kept once, in the order it was first
                    // seen.
                    if (!m_pages.Contains(pageName))
                        m_pages.Add(pageName);
                }
            }
        }
    }

    public static void UnlockChapter(string chapter)
    {
        // Example: chapter intro sets the flag map_intro_unlocked.
        GameState.Set(MAP_STATE_CHAPTER_PREFIX + chapter + UNLOCKED_STR);
    }

    public static void CompleteChapter(string chapter)
    {
        GameState.Set(MAP_STATE_CHAPTER_PREFIX + chapter + COMPLETED_STR);
    }

    public static bool IsUnlocked(string chapter)
    {
        return GameState.Has(MAP_STATE_CHAPTER_PREFIX + chapter + UNLOCKED_STR);
    }

    public static bool IsCompleted(string chapter)
    {
        return GameState.Has(MAP_STATE_CHAPTER_PREFIX + chapter + COMPLETED_STR);
    }

    public static bool IsSceneCompleted(string sceneName)
    {
        return GameState.Has(MAP_STATE_SCENE_PREFIX + sceneName + COMPLETED_STR);
    }

    public static void CompleteScene(string sceneName)
    {
        GameState.Set(MAP_STATE_SCENE_PREFIX + sceneName + COMPLETED_STR);
    }
}
