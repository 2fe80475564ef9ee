/*
 * Checks that music played by name from a temporary Resources folder starts its clip and that its
 * volume follows the music volume setting. Wav builds a silent PCM file in memory, and the test
 * writes it as a resource and runs past the start. It then halves MusicVolume and expects the
 * source volume to halve within one frame, and finally stops the music and puts full volume back.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Music through the game's own code.
public class AudioTests : EngineTest
{
	// A second of silence: 8 kHz, mono, 16 bits.
	private static byte[] Wav()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		// 16000 bytes is 8000 mono 16-bit samples, one second at 8000 Hz; the RIFF size written
		// next is this plus the 36 header bytes after that field.
		int dataSize = 16000;
		w.Write(Encoding.ASCII.GetBytes("RIFF"));
		w.Write(36 + dataSize);
		w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16);
		w.Write((short)1);
		w.Write((short)1);
		w.Write(8000);
		w.Write(16000);
		w.Write((short)2);
		w.Write((short)16);
		w.Write(Encoding.ASCII.GetBytes("data"));
		w.Write(dataSize);
		w.Write(new byte[dataSize]);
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
}
