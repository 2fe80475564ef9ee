/*
 * Single-line text field: while it is focused, key events from OnGUI edit m_text, and the TextMesh
 * shows that text followed by a '|' cursor. Clicking the field focuses it, and Enter strips the
 * cursor and unfocuses it. Typing locks once the rendered text grows wider than the field minus
 * reserveRange.
 */
using System;
using UnityEngine;

public class TextEdit : MonoBehaviourEx
{
	public Sprite editField;
	public TextMesh textMesh;
	public float textMeshOffsetY;
	public float reserveRange = 40.0f; // protection prevents going over the edge
	public bool isFocusOnStart = true;
	public int maxLength = -1; // -1 = no limit
	public Color m_textColor = Color.white;
	
	private string m_text = string.Empty;
	private bool m_isLockEntered = false;
	private bool m_isFocused = false;
	
	public delegate bool SymbolValidatingDelegate(char symbol);
	public SymbolValidatingDelegate SymbolValidating = null;
	
	public Action<TextEdit> onTextChange;
	public Action<TextEdit> onFocusIn;
	public Action<TextEdit> onFocusOut;
	
	public bool IsFocused {
		get { return m_isFocused; }
	}
	
	public string Text {
		get { return m_text; }
		set { 
			m_text = value;
			UpdateText();
		}
	}
	
	void Start()
	{
		NotificationCenter.AddObserver("wasLoadingPageLoaded", new Action<Notification>(OnLPLoaded));

		if (textMesh == null) {
			textMesh = CreateText(string.Empty, "maiandra");
		} else {
			// An authored TextMesh is reparented and centered, and any text from the first '|'
			// onward is dropped from the content.
			textMesh.transform.parent = transform;
			textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
			textMesh.anchor = TextAnchor.MiddleCenter;
			m_text = textMesh.text;
			if (m_text.Contains("|")) // manually entered "|" in text used as flag blinking cursor
			{
				m_text = m_text.Substring(0, m_text.IndexOf("|"));
				textMesh.text = m_text + (!isFocusOnStart ? "|" : string.Empty);
			}
		}
		
		textMesh.GetComponent<Renderer>().material.color = m_textColor;
		
		editField.onMouseClick += 
			delegate(MouseResponder responder) {
				if (!m_isFocused)
				{
					m_isFocused = true;
					textMesh.text = m_text + "|"; // blink
					if (onFocusIn != null) { onFocusIn(this); }
				}
			};
		if(isFocusOnStart) {
			m_isFocused = true;
			textMesh.text += "|"; // blink
		}
	}
	
	void OnDestroy() {
		NotificationCenter.RemoveObserver(new Action<Notification>(OnLPLoaded));
	}
	
	void OnLPLoaded(Notification notify) {
	}
	
	private bool isEnterPressed {
		get { return Input.GetKeyDown(KeyCode.Return); }
	}
	
	public override void DoUpdate(float timeDelta)
	{
		if (m_isFocused && !isEnterPressed) {
			KeyboardListener();
		}
		if (isEnterPressed && m_isFocused) {
			textMesh.text = textMesh.text.Substring(0, textMesh.text.Length - 1); // remove blinking cursor
			m_isFocused = false;
			if (onFocusOut != null) { onFocusOut(this); }
		}
	}
	
	void OnGUI()
	{
		Event evt = Event.current;
		// Backspace arrives as the '\b' character. Letters, digits, symbols and separators such as
		// space are appended, and anything else goes to InputKey by key code, where only Backspace
		// and Delete act. Punctuation such as '.' is neither a symbol nor a separator, so it is
		// ignored.
		if (m_isFocused && evt.type == EventType.KeyDown) {
			// Process the input here.
			if (evt.character == '\b') // backspace
			{
				InputKey(KeyCode.Backspace);
			} else if (Char.IsLetterOrDigit(evt.character) || Char.IsSymbol(evt.character) || Char.IsSeparator(evt.character)) {
				InputChar(evt.character);
			} else {
				InputKey(evt.keyCode);
			} 
		}
	}
	
	void KeyboardListener(string inputString) {
		foreach (char c in inputString) {
            InputChar(c);
        }
	}
	
	/// <summary>
	/// The validator runs first. With maxLength 5 and the text 'abcde', the character is dropped,
	/// and a maxLength of -1 means no limit.
	/// </summary>
	void InputChar(char c) {
		if(SymbolValidating != null) {
			if(!SymbolValidating(c)) {
				return;
			}
		}
		
		if (!m_isLockEntered) {
			if (maxLength == -1 || m_text.Length < maxLength) {
				m_text += c;
				UpdateText();
			}
		}
	}
	
	void InputKey(KeyCode key) {
		if (key == KeyCode.Backspace || key == KeyCode.Delete) {
			if (m_text.Length > 0) {
				m_text = m_text.Substring(0, m_text.Length - 1);
				UpdateText();
			}
		}
	}
	
	void KeyboardListener() {
	}
	
	TextMesh CreateText(string text, string fontName) {
		TextMesh textMesh = TextMeshExtensions.CreateTextMesh(text, fontName, 12.0f, false, 0.0f, string.Empty);
		textMesh.transform.parent = transform;
		textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
		textMesh.GetComponent<Renderer>().sharedMaterial.color = m_textColor;
		return textMesh;
	}
	
	/// <summary>
	/// nextCharRelPosition holds the length of the previous display. Once the text plus cursor is
	/// wider than the field less reserveRange, further input is locked and onTextChange is not
	/// raised, though the character that crossed the limit stays. Deleting recomputes the width and
	/// unlocks input.
	/// </summary>
	void UpdateText() {
			int nextCharRelPosition = textMesh.text.Length;
			textMesh.text = m_text + "|"; // blink
			if (textMesh.GetComponent<Renderer>().bounds.size.x > editField.width - reserveRange) {
				m_isLockEntered = true;
			} else {
				m_isLockEntered = false;
				// Skipped only when the old display was at most one character long and the text is
				// empty, for example when Text is set to empty while only the cursor shows.
				if (onTextChange != null && (nextCharRelPosition > 1 || m_text.Length > 0)) { onTextChange(this); }
			}
	}
}
