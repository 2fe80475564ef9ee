/*
 * Shows a dialog that asks for a profile name and returns it as its string result: the entered
 * text on OK, on focus loss or on Enter-like submission, and an empty string on Cancel. Input is
 * limited to letters and digits, and the OK button is enabled only while the text is non-empty.
 * With no current profile the field starts with a localized default and a selection highlight,
 * both cleared on the first edit. With a current profile, OK starts disabled.
 */
using UnityEngine;

public class NewProfileScreen : RequestDialog<string>
{
	[SerializeField]
	private Button m_btnOk;

	[SerializeField]
	private Button m_btnCancel;

	[SerializeField]
	private TextEdit m_textEdit;

	[SerializeField]
	private Sprite m_layerNameSelection;

	/// <summary>
	/// Set when a lone space is cleared, so that the next accepted change plays no typing sound.
	/// </summary>
	private bool m_ignoreTextUpdate;

	public override void Start()
	{
		base.Start();
		base.z = -1600f;
		// A true boolean user info removes the Cancel option, so the dialog can only end with a
		// name.
		if (RequestDialog<string>.m_userInfo != null && (bool)RequestDialog<string>.m_userInfo)
		{
			m_btnCancel.Disable();
		}
		m_btnCancel.onMouseClick += delegate
		{
			base.result = string.Empty;
			Close();
		};
		m_btnOk.onMouseClick += delegate
		{
			base.result = m_textEdit.Text;
			Close();
		};
		m_textEdit.onFocusOut += delegate(TextEdit text)
		{
			// Closes only when text is present; an empty field leaves the dialog open.
			m_textEdit.editField.onMouseClick(m_textEdit.editField);
			if (text.Text.Length > 0)
			{
				base.result = text.Text;
				Close();
			}
		};
		m_textEdit.SymbolValidating += (c) => char.IsLetterOrDigit(c);
		bool firstChange = Profiles.current == null;
		if (firstChange)
		{
			m_textEdit.Text = Localization.GetString("profile_name");
		}
		else
		{
			m_layerNameSelection.Hide();
			m_btnOk.Disable();
		}
		m_textEdit.onTextChange += delegate(TextEdit text)
		{
			if (firstChange)
			{
				firstChange = false;
				m_layerNameSelection.Hide();
				// The first edit of the prefilled text keeps only what follows its first six
				// characters, or empties it when it is shorter.
				text.Text = ((text.Text.Length < 6) ? string.Empty : text.Text.Substring(6));
			}
			// A lone space is rejected by clearing it; any other change plays the typing sound
			// unless the previous change was such a clearing.
			if (text.Text.Length == 1 && text.Text == " ")
			{
				m_ignoreTextUpdate = true;
				text.Text = string.Empty;
			}
			else
			{
				if (!m_ignoreTextUpdate)
				{
					AudioSystem.PlaySound("common/print_letter");
				}
				m_ignoreTextUpdate = false;
			}
			m_btnOk.enabled = text.Text.Length > 0;
		};
		// Sets the initial OK state, since onTextChange only updates it on later edits.
		m_btnOk.enabled = m_textEdit.Text.Length > 0;
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		foreach (TextMesh item in GetComponentsInChildren<TextMesh>())
		{
			item.FadeInOldWay(to);
		}
	}

	public override void FadeOut()
	{
		base.FadeOut();
		foreach (TextMesh item in GetComponentsInChildren<TextMesh>())
		{
			item.FadeOutOldWay();
		}
	}

	/// <summary>
	/// Disabling both buttons after closing keeps further clicks from overwriting the result.
	/// </summary>
	protected override void Close()
	{
		base.Close();
		m_btnOk.Disable();
		m_btnCancel.Disable();
	}
}
