/*
 * A dialog whose three checkboxes act as a radio group for the game mode. Start checks the box
 * matching the profile's game type 0, 1 or 2, and any other value falls back to Casual. OK maps
 * the checked box back to that number, saves the profile, seeds the hint count when none exists
 * yet and closes the dialog.
 */
using UnityEngine;

public class ModeSelect : RequestDialog<int>
{
	[SerializeField]
	private CheckBox m_checkBoxVeryCasual;

	[SerializeField]
	private CheckBox m_checkBoxCasual;

	[SerializeField]
	private CheckBox m_checkBoxHard;

	[SerializeField]
	private TextMesh m_textDescription;

	[SerializeField]
	private Button m_buttonOK;

	public override void Start()
	{
		base.Start();
		if (Profiles.current.options.gameType == 0)
		{
			m_checkBoxVeryCasual.Value = true;
			RefreshDesc();
		}
		else if (Profiles.current.options.gameType == 1)
		{
			m_checkBoxCasual.Value = true;
			RefreshDesc();
		}
		else if (Profiles.current.options.gameType == 2)
		{
			m_checkBoxHard.Value = true;
			RefreshDesc();
		}
		else
		{
			m_checkBoxCasual.Value = true;
			RefreshDesc();
		}
		// A click forces the clicked box to true, even if the click had just unchecked it, and
		// clears the other two, so exactly one box stays checked.
		m_checkBoxVeryCasual.onChange += delegate
		{
			m_checkBoxVeryCasual.Value = true;
			m_checkBoxCasual.Value = !m_checkBoxVeryCasual.Value;
			m_checkBoxHard.Value = !m_checkBoxVeryCasual.Value;
			RefreshDesc();
		};
		m_checkBoxCasual.onChange += delegate
		{
			m_checkBoxCasual.Value = true;
			m_checkBoxVeryCasual.Value = !m_checkBoxCasual.Value;
			m_checkBoxHard.Value = !m_checkBoxCasual.Value;
			RefreshDesc();
		};
		m_checkBoxHard.onChange += delegate
		{
			m_checkBoxHard.Value = true;
			m_checkBoxVeryCasual.Value = !m_checkBoxHard.Value;
			m_checkBoxCasual.Value = !m_checkBoxHard.Value;
			RefreshDesc();
		};
		m_buttonOK.onMouseClick += delegate
		{
			if (m_checkBoxVeryCasual.Value)
			{
				Profiles.current.options.gameType = 0;
			}
			else if (m_checkBoxCasual.Value)
			{
				Profiles.current.options.gameType = 1;
			}
			else if (m_checkBoxHard.Value)
			{
				Profiles.current.options.gameType = 2;
			}
			else
			{
				// Reached only if no box is checked.
				Profiles.current.options.gameType = -1;
			}
			Profiles.current.Save();
			// Set only when missing, so choosing a mode again keeps the hints already earned or
			// spent.
			if (!GameState.Has("hints_count"))
			{
				GameState.Set("hints_count", 10f);
			}
			Close();
		};
	}

	/// <summary>
	/// The description follows the first checked box in VeryCasual, Casual, Hard order; with none
	/// checked the old text stays.
	/// </summary>
	private void RefreshDesc()
	{
		if (m_checkBoxVeryCasual.Value)
		{
			m_textDescription.text = Localization.GetString("mode_very_casual_desc");
		}
		else if (m_checkBoxCasual.Value)
		{
			m_textDescription.text = Localization.GetString("mode_casual_desc");
		}
		else if (m_checkBoxHard.Value)
		{
			m_textDescription.text = Localization.GetString("mode_hard_desc");
		}
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
	}

	public override void FadeOut()
	{
		base.FadeOut();
	}
}
