using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Issue 3: the screen stack, music and the cheat console through the game's own code.
public class ScreensAudioConsoleTests : EngineTest
{
	private class CountingScreen : Screen
	{
		public int updates;
		public int becameTop;

		public override void DoUpdate(float timeDelta)
		{
			base.DoUpdate(timeDelta);
			updates++;
		}

		public override void OnBecameTop()
		{
			becameTop++;
		}
	}

	private static CountingScreen StartScreen(string name)
	{
		CountingScreen screen = new GameObject(name).AddComponent<CountingScreen>();
		Engine.Frame();
		return screen;
	}

	[Fact]
	public void SecondScreenFreezesFirstAndPopUnfreezesIt()
	{
		App.screenStack.Clear();
		CountingScreen first = StartScreen("first");
		CountingScreen second = StartScreen("second");
		int firstUpdates = first.updates;
		Engine.Run(0.1f);
		Assert.Same(second, App.screenStack.Top());
		Assert.Equal(firstUpdates, first.updates);
		Assert.Equal(1, first.becameTop);

		App.screenStack.Pop(second);
		Engine.Frame();
		Assert.True(second == null);
		Assert.Same(first, App.screenStack.Top());
		Assert.Equal(2, first.becameTop);
		Assert.True(first.updates > firstUpdates);
	}

	[Fact]
	public void ClearDestroysTheScreens()
	{
		App.screenStack.Clear();
		CountingScreen first = StartScreen("first");
		CountingScreen second = StartScreen("second");
		App.screenStack.Clear();
		Engine.Frame();
		Assert.True(first == null);
		Assert.True(second == null);
		Assert.Null(App.screenStack.Top());
	}

	// A second of silence: 8 kHz, mono, 16 bits.
	private static byte[] Wav()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		int data = 16000;
		w.Write(Encoding.ASCII.GetBytes("RIFF"));
		w.Write(36 + data);
		w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16);
		w.Write((short)1);
		w.Write((short)1);
		w.Write(8000);
		w.Write(16000);
		w.Write((short)2);
		w.Write((short)16);
		w.Write(Encoding.ASCII.GetBytes("data"));
		w.Write(data);
		w.Write(new byte[data]);
		return stream.ToArray();
	}

	[Fact]
	public void PlayMusicPlaysClipAtMusicVolume()
	{
		UseTempResources(("test_song.wav", Wav()));
		try
		{
			AudioSystem.MusicVolume = 1f;
			AudioSystem.PlayMusic("test_song");
			Engine.Run(1.5f);
			AudioSource source = AudioSystem.Instance.currentMusic.GetComponent<AudioSource>();
			Assert.Equal("test_song", source.clip.name);
			Assert.True(source.isPlaying);
			float full = source.volume;
			Assert.True(full > 0f);

			AudioSystem.MusicVolume = 0.5f;
			Engine.Frame();
			Assert.Equal(full * 0.5f, source.volume, 3);
		}
		finally
		{
			AudioSystem.StopMusic();
			AudioSystem.MusicVolume = 1f;
		}
	}

	[Fact]
	public void ConsoleLineSetsGameState()
	{
		UseTempSaveFolder();
		Player.Start();
		Profiles.AddProfile("Tester", true);
		Profiles.SetCurrent("Tester");

		Engine.PressKey(KeyCode.BackQuote);
		Assert.True(Console.visible);
		Engine.TypeText("setstate key 3");
		Engine.Frame();
		Engine.PressKey(KeyCode.Return);
		Assert.Equal(3f, GameState.Get("key"));
		Engine.PressKey(KeyCode.BackQuote);
		Assert.False(Console.visible);
	}
}
