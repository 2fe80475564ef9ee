/*
 * The main menu screen. Awake wires the play, options, exit, profile and credits buttons and shows
 * the current profile's name in upper case. Start plays the menu music, hides the in-game panels
 * and plays the intro sequence. When that sequence finishes, corrupt profiles are reported one
 * dialog at a time, or a new profile is requested if none is current. Play needs a current
 * profile, and it first opens the mode selection dialog while the profile's game type is still -1.
 * The name label is refreshed whenever the screen regains the top of the stack, and it is cleared
 * on a "LastProfileDelete" notification.
 */
using System;
using UnityEngine;

public class MainMenuScreen : Screen
{
	private const int BTN_COUNT = 5;

	private const string BTN_PARENT_NAME = "button_parent_";

	private const string BTN_PARENT_NEW_NAME = "button_parent_new";

	private int index;

	[SerializeField]
	private Button m_playButton;

	[SerializeField]
	private Button m_optionsButton;

	[SerializeField]
	private Button m_exitButton;

	[SerializeField]
	private TextButton m_btnProfile;

	[SerializeField]
	private TextButton m_btnProfile2;

	[SerializeField]
	private TextButton m_creditsButton;

	[SerializeField]
	private TextMesh m_playerName;

	[SerializeField]
	private CompositionSequence m_animationStartMenu;

	[SerializeField]
	private TextButton[] m_leftButtons;

	[SerializeField]
	private Sprite[] m_menuBeginBtnParents;

	private readonly Vector3 BUTTONS_ORIGIN_POSITION = new Vector3(-1200f, 0f, 0f);

	/// <summary>
	/// Name of the settings file that SolvelixMoreGamesVisible looks for next to the build.
	/// </summary>
	private string SOLVELIX_INI_FILE_NAME = "mpx.ini";

	private Vector3 m_menuBtnOffset = new Vector3(167f, -83f, -1f);

	public override void Awake()
	{
		base.Awake();
		// The intro sequence stays stopped until Start plays it and attaches its finish handler.
		m_animationStartMenu.Stop();
		m_playButton.onMouseClick += OnPlayButton;
		m_exitButton.onMouseClick += OnExitButton;
		m_optionsButton.onMouseClick += OnOptionsButton;
		m_btnProfile.onMouseClick += OnProfileButton;
		m_btnProfile2.onMouseClick += OnProfileButton;
		m_creditsButton.onMouseClick += OnCreditsButton;
		// On a first launch there is no current profile, so the label keeps its authored text
		// until OnBecameTop or ShowNewProfileDialog sets it.
		if (Profiles.current != null)
		{
			m_playerName.text = Profiles.current.name.ToUpper();
		}
	}

	/// <summary>
	/// Loops for as long as the screen's timers run: it waits a random 5 to 8 seconds, shows the
	/// sprite, plays it once, hides it and schedules itself again.
	/// </summary>
	private void PlayAnimationRandom(Sprite anim)
	{
		AddTimer(Randomizer.Float(5f, 8f), delegate
		{
			anim.Show();
			anim.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
			{
				anim.Hide();
				PlayAnimationRandom(anim);
			};
		});
	}

	private void SetLeftButtonsPositions()
	{
	}

	public override void Start()
	{
		base.Start();
		AudioSystem.PlayMusic("track04");
		SetLeftButtonsPositions();
		m_animationStartMenu.Play();
		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		IngamePanel.Hide();
		m_animationStartMenu.onFinish += delegate(CompositionSequence finish)
		{
			// Corrupt profiles are reported first; the last report dialog then calls
			// ShowNewProfileDialog, so the new-profile prompt is reached on both paths.
			if (Profiles.corruptProfiles.Count > 0)
			{
				ReportCorruptedProfiles();
			}
			else
			{
				ShowNewProfileDialog();
			}
		};
		Profiles.ApplyCurrent();
		ShowGameFinishMessage();
		// Only the label is cleared here; Profiles.current itself is handled by the profiles
		// screen that posts this.
		NotificationCenter.AddObserver("LastProfileDelete", delegate
		{
			m_playerName.text = string.Empty;
		});
		Resources.UnloadUnusedAssets();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
	}

	public virtual void OnDestroy()
	{
		// Drops every observer registered under these two names, so the handler added in Start
		// does not outlive this screen.
		NotificationCenter.RemoveAllObserversByNotifiName("LastProfileDelete");
		NotificationCenter.RemoveAllObserversByNotifiName("ProfileChoosed");
	}

	public override void OnResignTop()
	{
		base.OnResignTop();
	}

	public override void OnBecameTop()
	{
		// Runs when returning from, for example, the profiles screen, so a newly chosen or deleted
		// profile shows at once.
		m_playerName.text = ((Profiles.current != null) ? Profiles.current.name.ToUpper() : string.Empty);
		base.OnBecameTop();
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		if (m_playerName != null)
		{
			m_playerName.FadeInOldWay(to);
		}
	}

	public override void FadeOut()
	{
		base.FadeOut();
		if (m_playerName != null)
		{
			m_playerName.FadeOutOldWay();
		}
	}

	private void OnSolvelixMoreGamesClick(MouseResponder m)
	{
		App.LoadScreen("more_solvelix_games");
	}

	private void OnPlayButton(MouseResponder button)
	{
		// Music stops even when no profile is current; in that case nothing else happens.
		AudioSystem.StopMusic();
		if (Profiles.current != null)
		{
			// A game type of -1 means no mode has been chosen yet; the dialog's callback starts
			// the game whatever the dialog returns.
			if (Profiles.current.options.gameType == -1)
			{
				RequestDialog<int>.DoShow("mode_select", delegate
				{
					PlayGame();
				});
			}
			else
			{
				PlayGame();
			}
		}
	}

	private void OnExitButton(MouseResponder button)
	{
		string dlgName = (App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog");
		RequestDialog<bool>.DoShow(dlgName, delegate(RequestDialog<bool> dialog)
		{
			if (dialog.result)
			{
				// Ignoring further clicks keeps a second confirmation from opening while the
				// application quits.
				m_exitButton.ignoreMouse = true;
				Application.Quit();
			}
		}, Localization.GetString("want_to_exit"));
	}

	private void OnOptionsButton(MouseResponder button)
	{
		if (Profiles.current != null)
		{
			App.LoadScreen("options");
		}
	}

	private void OnCreditsButton(MouseResponder m)
	{
		App.LoadScreen("credits");
	}

	private void OnExtrasButtonClick(MouseResponder m)
	{
		if (Profiles.current != null)
		{
			if (App.COLLECTORS_EDITION)
			{
				App.LoadLevel("bonus_gameplay_screen");
			}
			else
			{
				MessageDialog.DoShow("message_dialog", Localization.GetString("extra_buy_the_game", "common"), null, 7f);
			}
		}
	}

	private void OnProfileButton(MouseResponder m)
	{
		App.LoadScreen("profiles");
	}

	/// <summary>
	/// Each completion message is shown only once: the matching SHOW_ flag set after the dialog
	/// blocks it on later visits. In the collectors edition both messages can be queued, each one a
	/// second after Start.
	/// </summary>
	private void ShowGameFinishMessage()
	{
		if (Profiles.current != null)
		{
			if (App.COLLECTORS_EDITION)
			{
				if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, delegate
					{
						MessageDialog.DoShow("message_dialog", Localization.GetString("standart_game_finished", "common"), null, 7f);
						GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
					});
				}
				if (GameState.Has("COLLECTORS_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_CE_FINISHED_MESSAGE"))
				{
					AddTimer(1f, delegate
					{
						MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f);
						GameState.Set("SHOW_CE_FINISHED_MESSAGE", true);
					});
				}
			}
			else if (GameState.Has("STANDART_GAME_HAS_COMPLETE") && !GameState.Has("SHOW_SE_FINISHED_MESSAGE"))
			{
				AddTimer(1f, delegate
				{
					MessageDialog.DoShow("message_dialog", Localization.GetString("ce_is_complete", "common"), null, 7f);
					GameState.Set("SHOW_SE_FINISHED_MESSAGE", true);
				});
			}
		}
	}

	private void PlayGame()
	{
		App.StartPlaying(1);
	}

	/// <summary>
	/// Chains one message dialog per corrupt profile, each dialog's close callback showing the
	/// next. With two names, the first call shows name 0 with showNextCorruptProfile as callback
	/// and sets i to 1. Closing it shows name 1 with the final callback, because i equals cnt - 1.
	/// Input stays blocked across the whole chain.
	/// </summary>
	private void ReportCorruptedProfiles()
	{
		int cnt = Profiles.corruptProfiles.Count;
		int i = 0;
		// Declared as null first so that the delegate can refer to itself as the next callback.
		Action<MessageDialog> showNextCorruptProfile = null;
		showNextCorruptProfile = delegate
		{
			string profileName = Profiles.corruptProfiles[i];
			MessageDialog.DoShow("message_dialog", "\"" + profileName + "\" " + Localization.GetString("PROFILE_CORRUPT", "common"), (i == cnt - 1) ? new Action<MessageDialog>(delegate
			{
				m_inputBlocker.Hide();
				ShowNewProfileDialog();
				Profiles.corruptProfiles.Clear();
			}) : showNextCorruptProfile);
			i++;
		};
		m_inputBlocker.Show();
		AddTimer(0.5f, delegate
		{
			showNextCorruptProfile(null);
		});
	}

	/// <summary>
	/// When no profile is current, input is blocked and after half a second the new-profile dialog
	/// opens with cancel disabled; an empty name adds nothing. Otherwise the current profile's name
	/// is shown and its full-screen flag is synced with the real window state.
	/// </summary>
	private void ShowNewProfileDialog()
	{
		if (Profiles.current == null)
		{
			m_inputBlocker.Show();
			AddTimer(0.5f, delegate
			{
				RequestDialog<string>.DoShow("newProfile", delegate(RequestDialog<string> dialog)
				{
					m_inputBlocker.Hide();
					if (dialog.result != string.Empty)
					{
						Profiles.AddProfile(dialog.result, true);
						Profiles.Save();
					}
				}, null, true);
			});
		}
		else
		{
			m_playerName.text = Profiles.current.name.ToUpper();
			Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
		}
	}

	/// <summary>
	/// In the editor the file is looked for under build or build_CE in the working directory; in a
	/// player, one folder above the data path. The value is parsed as a bool first, then as an
	/// integer that counts when greater than zero. For example "1" fails bool.Parse, and int.Parse
	/// then gives 1 &gt; 0, which is true. A missing file or an unparsable value gives false.
	/// </summary>
	private bool SolvelixMoreGamesVisible()
	{
		string iniPath = ((!Application.isEditor) ? (Application.dataPath + "/../") : System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)));
		iniPath = System.IO.Path.Combine(iniPath, SOLVELIX_INI_FILE_NAME);
		if (System.IO.File.Exists(iniPath))
		{
			StringTable stringTable = new StringTable();
			stringTable.Load(iniPath);
			try
			{
				return bool.Parse(stringTable.GetString("MoreSolvelixGamesButton"));
			}
			catch
			{
				try
				{
					return int.Parse(stringTable.GetString("MoreSolvelixGamesButton")) > 0;
				}
				catch
				{
					return false;
				}
			}
		}
		return false;
	}
}
