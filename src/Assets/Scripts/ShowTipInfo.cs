/*
 * Hands out tips in turn, wrapping back to the first one after the last.
 */
using UnityEngine;

public class ShowTipInfo
{
	private string[] m_tips;
	private int m_next;

	public ShowTipInfo(params string[] tips)
	{
		m_tips = tips;
	}

	public string GetNext()
	{
		string tip = m_tips[m_next];
		m_next = (m_next + 1) % m_tips.Length;
		return tip;
	}
}
