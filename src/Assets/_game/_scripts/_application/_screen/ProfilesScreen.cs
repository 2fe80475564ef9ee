/*
 * Lists up to six profiles in the child sprites whose names contain "textZone"; a label's index in
 * _lables is also the index of its zone in _textZones. The selected zone is shown at opacity 1 and
 * the rest at 0, and _selectedIndex is -1 when nothing is selected. New adds a name after a
 * duplicate check, and Delete confirms, removes the label and repacks the rest. OK makes the
 * selection current, posts "ProfileChoosed", saves and closes the screen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ProfilesScreen : Screen
{
	/// <summary>
	/// CreateText indexes _textZones by label count, so the scene needs at least this many textZone
	/// sprites.
	/// </summary>
	private const int _maxProfiles = 6;

	public Button m_btnNew;

	public Button m_btnOk;

	public Button m_btnDelete;

	public ColorPlane m_fade;

	private List<TextMesh> _lables = new List<TextMesh>();

	private List<Sprite> _textZones = new List<Sprite>();

	private int _selectedIndex = -1;

	public override void Start()
	{
		base.Start();
		// The order in which GetObjects returns the sprites becomes the slot order.
		foreach (Sprite item in ComponentExtensions.GetObjects<Sprite>(this, false))
		{
			if (item.name.Contains("textZone"))
			{
				_textZones.Add(item);
				item.onMouseClick += delegate(MouseResponder responder)
				{
					// Clicks on zones without a label are ignored.
					if (ComponentExtensions.GetObject<TextMesh>(responder, string.Empty, false) != null)
					{
						Select(_textZones.IndexOf(responder as Sprite));
					}
				};
			}
		}
		m_btnNew.onMouseClick += delegate(MouseResponder btnNew)
		{
			if (_lables.Count < _maxProfiles)
			{
				// With no profiles, the dialog opens with cancel disabled, so a first profile must
				// be entered.
				if (_lables.Count == 0)
				{
					ShowNewProfileScreen(true);
				}
				else
				{
					ShowNewProfileScreen(false);
				}
			}
			else
			{
				MessageDialog.DoShow("message_dialog", Localization.GetString("profile_many_players"), null);
			}
		};
		m_btnDelete.onMouseClick += delegate(MouseResponder btnDelete)
		{
			if (_lables.Count > 0 && _selectedIndex != -1)
			{
				RequestDialog<bool>.DoShow("yesno_dialog", delegate(RequestDialog<bool> dialog)
				{
					if (dialog.result)
					{
						// After deletion, DeleteLabel has already made the first remaining profile
						// current, and Select(0) highlights the same one. Zones are never removed,
						// so clearing the old index stays in range: deleting index 2 of 3 clears
						// zone 2 and lights zone 0.
						DeleteLabel(_selectedIndex);
						ResortLables();
						if (_lables.Count > 0)
						{
							Select(0);
						}
						else
						{
							Unselect();
							NotificationCenter.Post("LastProfileDelete", this);
						}
					}
					// Runs after a yes or a no, but acts only when the list is empty.
					if (_lables.Count == 0)
					{
						ShowNewProfileScreen(true);
					}
				}, Localization.GetString("profile_want_delete"));
			}
		};
		m_btnOk.onMouseClick += delegate
		{
			if (_selectedIndex == -1)
			{
				return;
			}
			Profile current = Profiles.current;
			Profiles.SetCurrent(_lables[_selectedIndex].text);
			Profiles.ApplyCurrent();
			// The same profile was chosen again, so only its full-screen flag is synced with the
			// window.
			if (current == Profiles.current)
			{
				Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
			}
			NotificationCenter.Post("ProfileChoosed", this);
			Profiles.Save();
			Close();
		};
		// Each AddLabel selects its own label, so the last one ends up selected unless the loop
		// below finds the current profile.
		foreach (string profileName in Profiles.GetProfileNames())
		{
			AddLabel(profileName);
		}
		for (int labelIdx = 0; labelIdx < _lables.Count; labelIdx++)
		{
			if (Profiles.current != null && Profiles.current.name == _lables[labelIdx].text)
			{
				Select(labelIdx);
			}
		}
		if (_lables.Count == 0)
		{
			ShowNewProfileScreen(true);
		}
	}

	private TextMesh CreateText(string text, int index, string fontName)
	{
		TextMesh textMesh = TextMeshExtensions.CreateTextMesh(text, fontName, 16f, false, 2f, string.Empty);
		textMesh.characterSize = 13f;
		textMesh.transform.parent = _textZones[index].transform;
		textMesh.transform.localPosition = new Vector3(0f, -6f, -1f);
		textMesh.GetComponent<Renderer>().sharedMaterial.color = new Color32(241, 234, 180, byte.MaxValue);
		return textMesh;
	}

	/// <summary>
	/// The new label goes into the slot equal to the label count before the add, and it becomes
	/// selected.
	/// </summary>
	private void AddLabel(string text)
	{
		_lables.Add(CreateText(text, _lables.Count, "nrkis"));
		Select(_lables.Count - 1);
		Profiles.AddProfile(text, false);
	}

	private void DeleteLabel(int index)
	{
		Profiles.Remove(_lables[index].text);
		UnityEngine.Object.DestroyImmediate(_lables[index].gameObject);
		_lables.RemoveAt(index);
		if (_lables.Count > 0)
		{
			Profiles.SetCurrent(_lables[0].text);
		}
	}

	private void Select(int index)
	{
		if (_selectedIndex != -1)
		{
			_textZones[_selectedIndex].opacity = 0f;
		}
		_selectedIndex = index;
		_textZones[index].opacity = 1f;
	}

	/// <summary>
	/// Trims only the entered name and compares in upper case, so "  bob " matches a label "BOB".
	/// </summary>
	private bool IsExistName(string name)
	{
		name = name.Trim();
		foreach (TextMesh label in _lables)
		{
			if (name.ToUpper() == label.text.ToUpper())
			{
				return true;
			}
		}
		return false;
	}

	private void ShowNewProfileScreen(bool isDisableCancel)
	{
		RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog)
		{
			if (dialog.result != string.Empty)
			{
				if (IsExistName(dialog.result))
				{
					MessageDialog.DoShow("message_dialog", Localization.GetString("profile_name_taken"), null);
				}
				else
				{
					AddLabel(dialog.result);
				}
			}
		}, null, isDisableCancel);
	}

	private void Unselect()
	{
		if (_selectedIndex != -1)
		{
			_textZones[_selectedIndex].opacity = 0f;
			_selectedIndex = -1;
		}
	}

	/// <summary>
	/// After RemoveAt shifts the labels down, each one is moved into the zone with its new index;
	/// deleting index 1 of 3 moves the old third label into zone 1.
	/// </summary>
	private void ResortLables()
	{
		for (int i = 0; i < _textZones.Count; i++)
		{
			if (_lables.Count <= i)
			{
				break;
			}
			_lables[i].transform.parent = _textZones[i].transform;
			_lables[i].transform.localPosition = new Vector3(0f, -6f, -1f);
		}
	}

	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop();
	}

	public override void OnBecameTop()
	{
		FadeIn();
		base.OnBecameTop();
	}

	/// <summary>
	/// Without m_fade there is no closing flag, so every call pops the screen again.
	/// </summary>
	private void Close()
	{
		if (!(m_fade != null) || !m_fade.ignoreMouse)
		{
			if (m_screenStack != null)
			{
				m_screenStack.Pop(this);
			}
			if (m_fade != null)
			{
				m_fade.ignoreMouse = true;
			}
			m_btnDelete.Disable();
			m_btnNew.Disable();
			m_btnOk.Disable();
		}
	}
}
