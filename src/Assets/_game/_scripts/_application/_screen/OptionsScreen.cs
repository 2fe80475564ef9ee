/*
 * An options screen that edits the current profile live. Slider and checkbox changes are written
 * straight into Profiles.current.options and applied at once; OK saves them, and Cancel restores
 * the snapshot taken in Start and applies it again. DoUpdate treats Escape as Cancel and follows
 * full-screen changes made outside the checkbox. Close uses m_fade.ignoreMouse as an
 * already-closing flag, so the screen is popped at most once.
 */
using UnityEngine;

public class OptionsScreen : Screen
{
	/// <summary>
	/// Snapshot of the options as they were on opening; voice and interNoise are never edited here
	/// but are restored on cancel all the same.
	/// </summary>
	private struct OptionValues
	{
		public float music;

		public float sound;

		public float interNoise;

		public float voice;

		public bool fullScreen;

		public bool customCursor;
	}

	[SerializeField]
	private ColorPlane m_fade;

	[SerializeField]
	private Button m_buttonOK;

	[SerializeField]
	private Button m_buttonCancel;

	[SerializeField]
	private Button m_buttonMode;

	[SerializeField]
	private LinearSlider m_sliderMusicVolume;

	[SerializeField]
	private LinearSlider m_sliderSoundVolume;

	[SerializeField]
	private CheckBox m_fullScreenCheckBox;

	[SerializeField]
	private CheckBox m_customCursorCheckBox;

	[SerializeField]
	private Sprite m_redSmok;

	[SerializeField]
	private Sprite m_graySmok;

	private OptionValues m_optionValues = default(OptionValues);

	private bool m_prevFullscreenState;

	private AudioItem m_sliderSound;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		PlayAnimationRandom(m_redSmok);
		PlayAnimationRandom(m_graySmok);
		// Requires Profiles.current; the main menu opens this screen only when a profile is
		// current.
		Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
		m_prevFullscreenState = UnityEngine.Screen.fullScreen;
		// Initial values are assigned before the onChange handlers are attached, so opening the
		// screen plays no slider sound and reapplies no volume.
		m_sliderMusicVolume.Value = Profiles.current.options.musicVolume;
		m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
		m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
		m_customCursorCheckBox.Value = Profiles.current.options.customCursor;
		m_buttonOK.onMouseClick += OnBtnOk;
		m_buttonCancel.onMouseClick += OnBtnCancel;
		m_buttonMode.onMouseClick += OnBtnMode;
		// The snapshot is read back from the sliders, so it holds the clamped value; a stored
		// volume of 1.3 would be restored as 1.
		m_optionValues.music = m_sliderMusicVolume.Value;
		m_optionValues.sound = m_sliderSoundVolume.Value;
		m_optionValues.interNoise = Profiles.current.options.interNoiseVolume;
		m_optionValues.voice = Profiles.current.options.voiceVolume;
		m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
		m_optionValues.customCursor = m_customCursorCheckBox.Value;
		m_sliderSound = AudioItem.Create("sounds/common/options_slider", base.gameObject, () => 1f);
		m_sliderMusicVolume.onChange += delegate(LinearSlider sender)
		{
			Profiles.current.options.musicVolume = sender.Value;
			AudioSystem.MusicVolume = sender.Value;
			// The slider tick plays at the new slider value, so the user hears the chosen level.
			m_sliderSound.volume = sender.Value;
			m_sliderSound.Continue();
		};
		m_sliderSoundVolume.onChange += delegate(LinearSlider sender)
		{
			Profiles.current.options.soundVolume = sender.Value;
			AudioSystem.SoundVolume = sender.Value;
			m_sliderSound.volume = sender.Value;
			m_sliderSound.Continue();
		};
		m_fullScreenCheckBox.onChange += delegate(CheckBox sender)
		{
			Profiles.current.options.fullScreen = sender.Value;
			App.SetFullscreen(sender.Value);
		};
		m_customCursorCheckBox.onChange += delegate(CheckBox sender)
		{
			Profiles.current.options.customCursor = sender.Value;
			App.useSystemCursor = !sender.Value;
		};
	}

	/// <summary>
	/// Same random loop as the main menu, but with a 2 to 4 second wait; onFinish is assigned, not
	/// added to, so it replaces any earlier handler.
	/// </summary>
	private void PlayAnimationRandom(Sprite sprite)
	{
		float time = Randomizer.Float(2f, 4f);
		AddTimer(time, delegate
		{
			sprite.Show();
			sprite.PlayAnimation(ChangeType.StartToEnd).onFinish = delegate
			{
				sprite.Hide();
				PlayAnimationRandom(sprite);
			};
		});
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnBtnCancel(null);
		}
		// Polls every frame, so a full-screen switch made outside the checkbox updates both the
		// profile and the checkbox.
		bool fullScreen = UnityEngine.Screen.fullScreen;
		if (m_prevFullscreenState != fullScreen)
		{
			Profiles.current.options.fullScreen = fullScreen;
			m_fullScreenCheckBox.Value = fullScreen;
		}
		m_prevFullscreenState = fullScreen;
	}

	private void PLaySliderSound(ref float p)
	{
	}

	/// <summary>
	/// Setting the colour on sharedMaterial changes every renderer that shares that material, not
	/// only this text.
	/// </summary>
	private void CreateText(string idText, float x, float y)
	{
		TextMesh textMesh = TextMeshExtensions.CreateTextMesh(Localization.GetString(idText), "himalaya", 10f, false, 0f, string.Empty);
		textMesh.name = "Text_" + idText;
		textMesh.transform.parent = base.transform;
		textMesh.transform.localPosition = new Vector3(x, y, -200f);
		textMesh.GetComponent<Renderer>().sharedMaterial.color = new Color(0.5f, 0.76f, 0.67f, 1f);
	}

	/// <summary>
	/// The first call pops the screen and disables all the controls; later calls do nothing because
	/// m_fade.ignoreMouse is already true.
	/// </summary>
	private void Close(MouseResponder close)
	{
		if (!m_fade.ignoreMouse)
		{
			if (m_screenStack != null)
			{
				m_screenStack.Pop(this);
			}
			m_fade.ignoreMouse = true;
			m_buttonOK.Disable();
			m_buttonCancel.Disable();
			m_sliderMusicVolume.Disable();
			m_sliderSoundVolume.Disable();
			m_fullScreenCheckBox.Disable();
			m_customCursorCheckBox.Disable();
		}
	}

	private void OnBtnOk(MouseResponder responder)
	{
		Profiles.current.Save();
		Close(null);
	}

	private void OnBtnMode(MouseResponder responder)
	{
		// The callback is empty because ModeSelect saves the chosen mode itself.
		RequestDialog<int>.DoShow("mode_select", delegate
		{
		});
	}

	/// <summary>
	/// The restored values are not saved here, so the profile on disk keeps whatever was last
	/// saved.
	/// </summary>
	private void OnBtnCancel(MouseResponder responder)
	{
		Profiles.current.options.musicVolume = m_optionValues.music;
		Profiles.current.options.soundVolume = m_optionValues.sound;
		Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
		Profiles.current.options.voiceVolume = m_optionValues.voice;
		Profiles.current.options.fullScreen = m_optionValues.fullScreen;
		Profiles.current.options.customCursor = m_optionValues.customCursor;
		Profiles.current.Apply();
		Close(null);
	}
}
