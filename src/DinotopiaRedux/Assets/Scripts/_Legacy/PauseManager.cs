/*
 * Pauses by setting Time.timeScale to 0 and muting audio; unpausing restores timescale 1 and
 * unmutes.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {


	void Start () {
	
	}
	
	void Update () {
	
	}

	public void DoPause()
	{

		Console.LOG("game pause call");
		Time.timeScale = 0f;
		AudioSystem.Mute ();
	}

	public void DoUnPause()
	{
		Console.LOG("game UNpause call");
		Time.timeScale = 1f;
		AudioSystem.UnMute ();
	}
}
