using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogFrame
{
	public GameElement background;
	public AudioItem voice;
	public string tag = String.Empty;
	public float displayTime = -1f;

	public DialogFrame(GameElement bg, string t)
	{
		background = bg;
		tag = t;
	}
}

public class CharacterDialog : MonoBehaviourEx
{
	protected List<DialogFrame> m_frames;
	protected int m_currentFrame = -1;

	private static Texture s_dialogFrameTexture = null;
	private static Texture s_skipButtonTexture;
	private Sprite m_frameSprite;
	private TextMesh m_dialogText, m_dialogClickText;
	private TextButton m_skipButton;

	protected float m_skipFrameTime = -1f;
	private bool m_playTempInternoise;
	private string m_currentMusicName = String.Empty;

	public List<DialogFrame> frames
	{
		get { return m_frames; }
	}

	public virtual event Action onFinish;

	protected virtual void Init(params object[] dialogData)
	{
		onFinish = null;

		m_frames = new List<DialogFrame>();

		for (int i = 0; i < dialogData.Length; i += 2)
		{
			GameElement bg = dialogData[i] as GameElement;
			string tag = dialogData[i + 1] as string;

			m_frames.Add(new DialogFrame(bg, tag));
		}
		m_currentFrame = -1;
	}

	protected bool ShowNextFrame()
	{
		if (m_currentFrame < m_frames.Count - 1)
		{
			ShowFrame(m_currentFrame + 1);
			return true;
		}
		return false;
	}

	public virtual void Play()
	{
		OnDialogStart();
		ShowNextFrame();
	}

	protected void OnDialogStart()
	{
#if !__PROMO__
		IngamePanel.HideDynamically();
		if (IngamePanel.instance != null)
			IngamePanel.instance.HideHint();
#endif
		if (AudioSystem.Instance.currentMusic != null)
		{
			m_currentMusicName = AudioSystem.Instance.currentMusic.name;
			AudioSystem.StopMusic();
		}
		if (AudioSystem.Instance.currentInternoise == null)
		{
			m_playTempInternoise = true;
			AudioSystem.PlayInternoise("common/dialog_internoise");
		}
	}

	protected void OnDialogFinish()
	{
#if !__PROMO__
		IngamePanel.ShowDynamically();
#endif
		if (m_currentMusicName != String.Empty)
			AudioSystem.PlayMusic(m_currentMusicName, AudioSystem.m_musicRandomList);
		m_currentMusicName = String.Empty;
		if (m_playTempInternoise)
		{
			m_playTempInternoise = false;
			AudioSystem.StopInternoise();
		}
	}

	protected virtual void ShowFrame(int frameNum)
	{
		DialogFrame frame = m_frames[frameNum];
		GameElement bg = frame.background;

		if (frameNum == 0)
		{
			m_frameSprite.Show();
			m_frameSprite.FadeIn();

			m_frameSprite.ignoreMouse = true;
			if (bg != null)
			{
				bg.Show();
				bg.FadeIn();
				bg.ignoreMouse = true;
			}
		}
		else
		{
			DialogFrame lastFrame = m_frames[m_currentFrame];
			GameElement lastBg = lastFrame.background;
			if (bg != lastBg)
			{
				if (bg != null)
				{
					bg.Show();
					bg.opacity = 0.25f;
					bg.RunAction(Actions.FadeTo.Create(0.15f, 1f));
					bg.ignoreMouse = true;
				}

				if (lastBg != null)
				{
					lastBg.opacity = 1f;
					lastBg.RunAction(Actions.Sequence.Create(
						Actions.Nop.Create(0.1f),
						Actions.FadeTo.Create(0.15f, 0f)
						));
				}
			}
			if (lastFrame.voice != null)
			{
				lastFrame.voice.Stop();
			}
		}

		if (frame.voice != null)
		{
			frame.voice.Play();
		}
		m_dialogText.text = Localization.GetString(frame.tag, "dialogs");
		m_dialogText.gameObject.GetComponent<Renderer>().enabled = true;

		m_dialogText.AlignWords(910f);
		m_dialogText.FadeInOldWay(1.0f);

		m_dialogClickText.gameObject.GetComponent<Renderer>().enabled = true;

		ActiveZone ev = gameObject.GetComponent<ActiveZone>();
		if (ev == null)
		{
			ev = gameObject.AddComponent<ActiveZone>();
			BoxCollider box = gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0);
		}
		else
		{
			ev.ignoreMouse = false;
		}
		ev.onMouseClick = Continue;

		m_currentFrame = frameNum;
		m_skipFrameTime = frame.displayTime;
	}

	protected virtual void UpdateFrameTime(float timeDelta)
	{
		if (m_skipFrameTime > 0)
		{
			m_skipFrameTime -= timeDelta;
			if (m_skipFrameTime <= 0)
				Continue(null);
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		UpdateFrameTime(timeDelta);
	}

	protected virtual void Continue(MouseResponder mrsp = null)
	{
		m_skipFrameTime = -1f;
		if (mrsp != null)
			mrsp.ignoreMouse = true;
		else
		{
			ActiveZone ev = gameObject.GetComponent<ActiveZone>();
			if (ev != null)
				ev.ignoreMouse = true;
		}

		if (!ShowNextFrame())
		{
			Finish();
		}
	}

	protected virtual void Finish()
	{
		m_skipFrameTime = -1f;

		m_frameSprite.Hide();
		m_skipButton.Hide();
		m_dialogText.gameObject.GetComponent<Renderer>().enabled = false;
		m_dialogClickText.gameObject.GetComponent<Renderer>().enabled = false;

		DialogFrame frame = m_frames[m_currentFrame];
		GameElement bg = frame.background;
		if (bg)
		{
			bg.Hide();
		}
		if (frame.voice != null)
		{
			frame.voice.Stop();
		}
		OnDialogFinish();

		ActiveZone ev = gameObject.GetComponent<ActiveZone>();
		if (ev != null) ev.ignoreMouse = true;
		if (onFinish != null) onFinish();
	}

	private void Prepare()
	{
		Transform frameTransform = transform.Find("frame");
		GameObject frameObject = null;
		if (frameTransform != null)
		{
			frameObject = (frameTransform.gameObject);
		}

		m_frameSprite = null;
		if (frameObject == null)
		{
			if (s_dialogFrameTexture == null) s_dialogFrameTexture = WebPTexturesCache.GetTextureEx("gui/character_dialog/panel");
			m_frameSprite = Sprite.Create("frame",
			                              Shader.Find("evnodor/Sprites/Normal"),
			                              s_dialogFrameTexture,
			                              new Vector2(1028, 216));
			m_frameSprite.transform.parent = transform;
			m_frameSprite.hotSpot = new Vector2(514f, 108f);
			m_frameSprite.omitColliderAutoCreation = true;
			m_frameSprite.transform.localPosition = new Vector3(0f, -325f, -50f);
		}
		else
		{
			m_frameSprite = frameObject.GetComponent<Sprite>();
		}

		GameObject dialogClickObject = null;
		Transform dialogClickTransform = transform.Find("click_text");
		if (dialogClickTransform != null)
		{
			dialogClickObject = dialogClickTransform.gameObject;
		}

		m_dialogClickText = null;
		if (dialogClickObject == null)
		{
			dialogClickObject = new GameObject("click_text");
			dialogClickObject.transform.parent = transform;
			dialogClickObject.transform.localPosition = new Vector3(358f, -242f, -51f);

			m_dialogClickText = dialogClickObject.AddComponent<TextMesh>();
			m_dialogClickText.font = Resources.Load("gui/font/nrkis") as Font;
			m_dialogClickText.anchor = TextAnchor.MiddleCenter;
			m_dialogClickText.alignment = TextAlignment.Center;
			m_dialogClickText.characterSize = 6;
			m_dialogClickText.lineSpacing = 0.8f;
			m_dialogClickText.text = Localization.GetString("character_dialog_click_phrase");

			MeshRenderer renderer = dialogClickObject.GetComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.material = m_dialogClickText.font.material;
			renderer.material.color = new Color(241f / 255f, 238f / 255f, 195f / 255f);

			m_dialogClickText.AlignWords(180f, 25f);

		}
		else
		{
			m_dialogClickText = dialogClickObject.GetComponent<TextMesh>();
		}

		GameObject dialogTextObject = null;
		Transform dialogTextTransform = transform.Find("text");
		if (dialogTextTransform != null)
		{
			dialogTextObject = dialogTextTransform.gameObject;
		}

		m_dialogText = null;
		if (dialogTextObject == null)
		{
			dialogTextObject = new GameObject("text");
			dialogTextObject.transform.parent = transform;
			dialogTextObject.transform.localPosition = new Vector3(-455f, -275, -55f);

			m_dialogText = dialogTextObject.AddComponent<TextMesh>();
			m_dialogText.font = Resources.Load("gui/font/nrkis") as Font;
			m_dialogText.anchor = TextAnchor.UpperLeft;
			m_dialogText.characterSize = 8.5f;
			m_dialogText.lineSpacing = 1.0f;

			MeshRenderer renderer = dialogTextObject.GetComponent<MeshRenderer>();
			renderer.castShadows = false;
			renderer.receiveShadows = false;
			renderer.material = m_dialogText.font.material;
			renderer.material.color = new Color(241f / 255f, 238f / 255f, 195f / 255f);
		}
		else
		{
			m_dialogText = dialogTextObject.GetComponent<TextMesh>();
		}

		GameObject skipButtonObject = null;
		Transform skipButtonTransform = transform.Find("button_skip_dialog");
		if (skipButtonTransform != null)
		{
			skipButtonObject = skipButtonTransform.gameObject;
		}

		m_skipButton = null;
		if (skipButtonObject == null)
		{
			if (s_skipButtonTexture == null)
				s_skipButtonTexture = Resources.Load("gui/character_dialog/button_skip_dialog") as Texture;
			m_skipButton = TextButton.Create(
				"button_skip_dialog",
				Shader.Find("evnodor/Sprites/Normal"),
				s_skipButtonTexture,
				new Vector2(212, 57.5f));
			m_skipButton.transform.parent = transform;
			m_skipButton.transform.localPosition = new Vector3(404, 355, -50);
			m_skipButton.MouseEnterSound = "common/button_enter";
			m_skipButton.MouseClickSound = "common/button_click";
			m_skipButton.m_text.characterSize = 7;
			m_skipButton.m_text.font = Resources.Load("gui/font/psicopatologia") as Font;
			m_skipButton.m_text.text = Localization.GetString("character_dialog_skip_button");

			m_skipButton.m_defaultColor = new Color(192f / 255f, 195f / 255f, 157f / 255f);
			m_skipButton.m_overColor = new Color(227f / 255f, 229f / 255f, 202f / 255f);
			m_skipButton.m_pressedColor = new Color(115f / 255f, 117f / 255f, 95f / 255f);
			m_skipButton.m_disableColor = new Color(115f / 255f, 117f / 255f, 95f / 255f);

			m_skipButton.m_text.GetComponent<Renderer>().sharedMaterial.color = m_skipButton.m_defaultColor;

			m_skipButton.alignHeight = m_skipButton.height;
			m_skipButton.alignWidth = m_skipButton.width - 10;
			m_skipButton.Autoalign();
		}
		else
		{
			m_skipButton = skipButtonObject.GetComponent<TextButton>();
			m_skipButton.Show();
		}
		m_skipButton.onMouseClick = (a) => { 
			Finish(); 
		};
	}

	public static CharacterDialog Create(Component parent, params object[] data)
	{
		GameObject dialogsContainer = parent.GetChild("dialogs");
		if (dialogsContainer == null)
		{
			dialogsContainer = new GameObject();
			dialogsContainer.name = "dialogs";
			dialogsContainer.transform.parent = parent.transform;
			dialogsContainer.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700f);
		}

		CharacterDialog cdlg = dialogsContainer.GetComponent<CharacterDialog>();
		if (cdlg == null)
		{
			cdlg = dialogsContainer.AddComponent<CharacterDialog>();
		}
		cdlg.Prepare();
		cdlg.Init(data);

		return cdlg;
	}
}
