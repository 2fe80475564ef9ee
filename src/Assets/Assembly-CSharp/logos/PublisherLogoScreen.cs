/*
 * Shows the extra logo images listed in splash.ini one after another, then lets the base logo
 * screen finish. Start fills the queue and calls Finish at once, so the first logo appears
 * immediately. Each later Finish call dequeues the next logo and restarts the timer. Once the
 * queue is empty, Finish defers to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PublisherLogoScreen : LogoScreen
{
	private Queue<Texture> m_logoTextures = new Queue<Texture>();

	public override void Start ()
	{
		base.Start ();

		PrepareLogoInfo ();
		Finish (null);
	}

	protected override void Finish(MouseResponder mrsp = null)
	{
		if (m_finishing) return;

		if (m_logoTextures.Count > 0)
		{
			m_logo.texture = m_logoTextures.Dequeue();
			if (m_endTimer == null)
				InitTimer();
			else
				m_endTimer.timeToFire = m_duration;
		}
		else
		{
			base.Finish(mrsp);
		}
	}

	void PrepareLogoInfo()
	{
		// In the editor the files are read from the build folder, with a _CE suffix for the
		// collector's edition. Otherwise they are read from the folder above the data path.
		string dataPath = Application.isEditor ? Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty)) : (Application.dataPath + "/..");
		string iniFilepath = dataPath + "/splash.ini";

		if (File.Exists(iniFilepath))
		{
			StringTable splashInfo = new StringTable();
			try
			{
				splashInfo.Load(iniFilepath);
			}
			catch (System.Exception ex)
			{
				Debug.LogError("error parsing splash.ini");
				Debug.LogError(ex);
			}

			foreach (var key in splashInfo.keys)
			{
				// Only keys that begin with "logo" are used, and listed files that are missing are
				// skipped.
				if (key.IndexOf("logo") == 0)
				{
					string logoFileName = splashInfo[key];

					string logoFilepath = Path.Combine(dataPath, logoFileName);

					if (File.Exists(logoFilepath))
					{
						Texture2D logoTexture = new Texture2D(App.ScreenWidth, App.ScreenHeight);
						FileStream logoFile = File.OpenRead(logoFilepath);
						BinaryReader binaryReader = new BinaryReader(logoFile);
						logoTexture.LoadImage(binaryReader.ReadBytes((int)logoFile.Length));
						m_logoTextures.Enqueue(logoTexture);
						binaryReader.Close();
						logoFile.Close();
					}
				}
			}
		}
	}
}
