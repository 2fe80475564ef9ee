/*
 * Keeps the journal's story pages, open goals and completed goals as string ids, along with a
 * current page cursor and the index of the last added page. The add and remove methods keep each
 * list free of duplicates and shift the cursors when a page is removed, while AddPage and GoalsAdd
 * post notifications. Save writes everything as comma-joined attributes of one Journal element,
 * and Load clears the journal and reads them back.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using System.Xml;

public class Journal
{
	public enum TabType
	{
		Goals = 0,
		Story = 1,
	}

	TabType m_currentTab;
	int m_currentPage = 0;

	List<string> m_pages = new List<string>();
	List<string> m_goals = new List<string>();
	List<string> m_completeGoals = new List<string>();

	int m_lastAddedPageIdx = -1; //for opened ability
	string m_lastAddedPage = String.Empty;

	public TabType currentTab { get { return m_currentTab; } set { m_currentTab = value; } }
	public int currentPage { get { return m_currentPage; } }

	public List<string> pages { get { return m_pages; } }

	public int pagesCount { get { return m_pages.Count; } }
	
	public void SortPages()
	{
		m_pages.Sort();
	}

	public int lastAddedPage
	{
		get
		{
			return m_lastAddedPageIdx;
		}
		set
		{
			m_lastAddedPageIdx = value;
		}
	}

	public List<string> goals { get { return m_goals; } }

	public int goalsCount { get { return m_goals.Count; } }

	public List<string> completeGoals { get { return m_completeGoals; } }
	
	/// <summary>
	/// Duplicates are ignored. Because the page is appended, the recorded index is the last one,
	/// for example 2 after adding a third page; an empty name leaves the previous index in place.
	/// </summary>
	public void AddPage(string pageName)
	{
		if (m_pages.Contains(pageName))
			return;
		m_pages.Add(pageName);
		m_lastAddedPage = pageName;
		if (m_lastAddedPage.Length > 0)
		{
			m_lastAddedPageIdx = m_pages.IndexOf(m_lastAddedPage);
			m_lastAddedPage = string.Empty;
		}
		NotificationCenter.Post("JournalAddPage", this, null);
	}

	public void RemovePage(string pageName)
	{
		if (!m_pages.Contains(pageName))
			return;
		int index = m_pages.IndexOf(pageName);
		m_pages.Remove(pageName);
		// Keeps the cursor on a valid page: with pages a, b, c and current page 2, removing a or c
		// both move it to 1. The last-added index shifts the same way and becomes -1 when its own
		// page is removed.
		if (m_currentPage > index || m_currentPage == m_pages.Count && m_currentPage > 0)
			m_currentPage--;
		if (m_lastAddedPageIdx > index)
			m_lastAddedPageIdx--;
		else if (m_lastAddedPageIdx == index)
			m_lastAddedPageIdx = -1;
	}

	public void GoalsAdd(string textId)
	{
		// check if such goal is complete goal
		// skip such goal
		// if goal exist, skip them
		if (!m_goals.Contains(textId) && !m_completeGoals.Contains(textId))
		{
			m_goals.Add(textId);

			NotificationCenter.Post("JournalAddGoal", this, null);
		}
	}

	/// <summary>
	/// Completes a goal by adding it to the completed list; it stays in m_goals, and IsGoalRemoved
	/// checks only the completed list.
	/// </summary>
	public void GoalsRemove(string textId)
	{
		if (!m_completeGoals.Contains(textId))
		{
			m_completeGoals.Add(textId);
		}
	}

	public bool IsGoalRemoved(string textId)
	{
		return m_completeGoals.Contains(textId);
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
		return true;;
	}

	/// <summary>
	/// An empty journal writes no element at all. Each list is stored as one attribute with its ids
	/// joined by commas, and an empty list leaves its attribute out.
	/// </summary>
	public void Save(XmlWriter writer)
	{
		if (m_pages.Count < 1 && m_goals.Count < 1 && m_completeGoals.Count < 1)
			return;
		
		writer.WriteStartElement("Journal");
		
		writer.WriteAttributeString("CurrentStoryPage", m_currentPage.ToString());
		writer.WriteAttributeString("LastAddedPage", m_lastAddedPageIdx.ToString());
		
		string pages = String.Empty;
		foreach(string page in m_pages)
			pages += page + ',';
		if (pages.Length > 0)
		{
			pages = pages.Substring(0, pages.Length - 1);
			writer.WriteAttributeString("StoryPages", pages);
		}
		
		string goals = String.Empty;
		foreach (string goal in m_goals)
			goals += goal + ',';
		if (goals.Length > 0)
		{
			goals = goals.Substring(0, goals.Length - 1);
			writer.WriteAttributeString("Goals", goals);
		}

		goals = String.Empty;
		foreach (string goal in m_completeGoals)
			goals += goal + ',';
		if (goals.Length > 0)
		{
			goals = goals.Substring(0, goals.Length - 1);
			writer.WriteAttributeString("GoalsRemoved", goals);
		}
		
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resets the tab to Story and the page to 0; the last-added index is not touched.
	/// </summary>
	public void Clear()
	{
		m_pages.Clear();
		m_goals.Clear();
		m_completeGoals.Clear();
		m_currentTab = TabType.Story;
		m_currentPage = 0;
	}

	public void Load(XmlNode node)
	{		
		XmlNode journalNode = node.SelectSingleNode("Journal");

		// Clearing happens even without a Journal node, so a missing node leaves an empty journal.
		Clear();

		if (journalNode != null)
		{
			
			m_currentPage = XMLTools.GetAttributeInt(journalNode, "CurrentStoryPage", 0);
			m_lastAddedPageIdx = XMLTools.GetAttributeInt(journalNode, "LastAddedPage", -1);
			
			string pages = XMLTools.GetAttributeString(journalNode, "StoryPages");
			if (pages != string.Empty)
			{
				string[] pagesParts = pages.Split(',');
				foreach (string page in pagesParts)
					if (!m_pages.Contains(page)) m_pages.Add(page);
			}

			// Completed goals are read before open goals so that any goal already completed is
			// filtered out of m_goals.
			pages = XMLTools.GetAttributeString(journalNode, "GoalsRemoved");
			if (pages != string.Empty)
			{
				string[] pagesParts = pages.Split(',');
				foreach (string page in pagesParts)
					if (!m_completeGoals.Contains(page)) m_completeGoals.Add(page);
			}
			
			pages = XMLTools.GetAttributeString(journalNode, "Goals");
			if (pages != string.Empty)
			{
				string[] pagesParts = pages.Split(',');
				foreach (string page in pagesParts)
					if (!m_goals.Contains(page) && !m_completeGoals.Contains(page)) m_goals.Add(page);
			}
		}
	}
}
