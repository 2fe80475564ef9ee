/*
 * Minigame screen panel that shows or hides its skip button according to the current profile's
 * showSkip option. It also keeps a per-instance skip cooldown that a static property can reach.
 */
using UnityEngine;

public class MinigamePanel : GenericPanel<MinigamePanel>
{
    public Button m_skipButton;
    public Button m_helpButton;

    public Sprite m_ramka;

    // время, через которое игрок может скипануть игру (только в сообщениях, показ кнопки скипа тут не при чем)
    public static float s_skipCooldownTime = Profiles.current == null ? 0 : Profiles.current.options.skipTime;
    private float m_skipCooldown = s_skipCooldownTime;

    public static float skipCooldown 
    { 
        get 
        { 
            // When no instance is registered, reads fall back to the static default and writes are
            // dropped.
            return s_instance != null ? s_instance.m_skipCooldown : s_skipCooldownTime;
        } 
        set 
        {
            if(s_instance != null)
                s_instance.m_skipCooldown = value;
        }
    }

    public void Awake()
    {
        s_instance = this;
    }

    void Start()
    {
		// Start and ShowThis read Profiles.current without a null check, so a profile must be
		// current by then.
		if(!Profiles.current.options.showSkip)
        {
			m_skipButton.Hide();
        }

        m_skipButton.onMouseClick += (mr) => {
        };
    }

    public override void HideThis()
    {
        base.HideThis();
        m_skipButton.enabled = false;
        m_skipButton.Hide();
        if (m_ramka != null)
        {
            m_ramka.Hide();
        }
    }

    public override void ShowThis()
    {
        base.ShowThis();
        m_skipButton.enabled = true;
        if (Profiles.current.options.showSkip)
        {
            m_skipButton.Show();
        }
        m_helpButton.Enable();
        if (m_ramka != null)
        {
            m_ramka.Show();
        }
    }
}
