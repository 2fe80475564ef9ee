// Stand-in for the Unity engine: WWW (reads local file:// urls at once; no network) and MovieTexture (playing state kept).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class MovieTexture : Texture
	{
		int m_width;
		int m_height;
		bool m_playing;

		internal MovieTexture(int width, int height)
		{
			m_width = width;
			m_height = height;
		}

		public override int width
		{
			get { return m_width; }
		}

		public override int height
		{
			get { return m_height; }
		}

		public AudioClip audioClip { get; internal set; }

		// Seconds; -1 when unknown, as Unity reports for a movie whose length it can't tell.
		public float duration { get; internal set; } = -1f;

		public bool isPlaying
		{
			get { return m_playing; }
		}

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
		}

		public void Pause()
		{
			m_playing = false;
		}
	}

	public sealed class WWW
	{
		readonly string m_url;
		readonly byte[] m_bytes;
		readonly string m_error;
		Texture2D m_texture;
		MovieTexture m_movie;

		// A file:// url is read here and now; any other is an error (the stand-in has no network).
		public WWW(string url)
		{
			m_url = url;
			m_bytes = new byte[0];
			string path = null;
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
					path = uri.LocalPath;
			}
			catch (UriFormatException)
			{
			}
			if (path == null)
			{
				m_error = "Couldn't resolve host name";
				return;
			}
			try
			{
				m_bytes = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				if (e is IOException || e is UnauthorizedAccessException)
					m_error = "Couldn't open file " + path;
				else
					throw;
			}
		}

		public string url
		{
			get { return m_url; }
		}

		public bool isDone
		{
			get { return true; }
		}

		// Null when the download succeeded.
		public string error
		{
			get { return m_error; }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		// The downloaded image (its size read from the PNG/JPG header).
		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = new Texture2D(2, 2);
					m_texture.LoadImage(m_bytes);
				}
				return m_texture;
			}
		}

		// The downloaded movie; the stand-in does not decode it, so it is a blank movie the size of the view.
		public MovieTexture GetMovieTexture()
		{
			if (m_movie == null)
			{
				m_movie = new MovieTexture(Screen.width, Screen.height);
				m_movie.name = Path.GetFileNameWithoutExtension(m_url);
			}
			return m_movie;
		}
	}
}
