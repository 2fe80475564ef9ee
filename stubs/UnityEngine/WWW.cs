// Stand-in for the Unity engine: WWW (local file:// urls only; no network) and MovieTexture (a blank texture; movies are not decoded).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class MovieTexture : Texture
	{
		internal MovieTexture(int width, int height)
		{
			m_width = width;
			m_height = height;
		}
	}

	public sealed class WWW
	{
		readonly string m_url;
		readonly string m_error;
		MovieTexture m_movie;

		// A file:// url is done at once (an error if the file is missing); any other is an error (the stand-in has no network).
		public WWW(string url)
		{
			m_url = url;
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
			if (!File.Exists(path))
				m_error = "Couldn't open file " + path;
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
