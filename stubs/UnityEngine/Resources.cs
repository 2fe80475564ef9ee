// Stand-in for the Unity engine: Resources, reading Application.dataPath + "/Resources" (text files as TextAsset,
// png/jpg as Texture2D of the image's size with blank pixels, ttf/otf as Font, wav as AudioClip of the sound's
// length); a missing asset is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".xml", ".bytes", ".ini", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };
		static readonly string[] s_fontExtensions = { ".ttf", ".otf" };

		// Loaded assets by file, so that loading again returns the same object.
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		static string Root
		{
			get { return Path.Combine(Application.dataPath, "Resources"); }
		}

		// The asset at the path (relative to Resources, no extension, '\' read as '/'), or null.
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			path = path.Replace('\\', '/').Trim('/');
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
					continue;
				Object asset = LoadFile(file);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		// The engine's own assets: here only its Arial font, the one a TextMesh starts with.
		public static Object GetBuiltinResource(Type type, string path)
		{
			return type == typeof(Font) && path == "Arial.ttf" ? Font.defaultFont : null;
		}

		// Every asset of the type in the folder at the path and its subfolders (or the asset at the path), by file name.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = (path ?? string.Empty).Replace('\\', '/').Trim('/');
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					Object asset = LoadFile(file);
					if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
						found.Add(asset);
				}
			}
			else
			{
				Object asset = Load(path, systemTypeInstance);
				if (asset != null)
					found.Add(asset);
			}
			return Object.ToArray(found, systemTypeInstance);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return (T[])LoadAll(path, typeof(T));
		}

		// Assets are kept while loaded; this only gives an operation.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		// Forgets the loaded asset: the next Load reads it again.
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_cache))
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
					s_cache.Remove(pair.Key);
			}
		}

		// Every live object of the type: assets, and GameObjects and components, active or not.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object asset in Engine.Assets())
			{
				if (type.IsInstanceOfType(asset))
					found.Add(asset);
			}
			foreach (GameObject go in Engine.AllObjects)
				Object.AddOfType(go, type, found);
			return Object.ToArray(found, type);
		}

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		static Object LoadFile(string file)
		{
			Object asset;
			if (s_cache.TryGetValue(file, out asset) && asset)
				return asset;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (Array.IndexOf(s_textExtensions, ext) >= 0)
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (Array.IndexOf(s_imageExtensions, ext) >= 0)
			{
				int w, h;
				bool png;
				if (!Texture2D.ReadImageSize(File.ReadAllBytes(file), out w, out h, out png))
					w = h = 2;
				asset = new Texture2D(w, h);
			}
			else if (Array.IndexOf(s_fontExtensions, ext) >= 0)
			{
				asset = new Font();
			}
			else if (ext == ".wav")
			{
				asset = WavClip(File.ReadAllBytes(file), name);
			}
			else
			{
				return null;
			}
			asset.name = name;
			s_cache[file] = asset;
			return asset;
		}

		// A clip of the length a RIFF/WAVE file's "fmt " and "data" chunks give.
		static AudioClip WavClip(byte[] b, string name)
		{
			int channels = 1, frequency = 44100, bits = 16, dataBytes = 0;
			for (int at = 12; at + 8 <= b.Length; at += 8 + BitConverter.ToInt32(b, at + 4))
			{
				string chunk = System.Text.Encoding.ASCII.GetString(b, at, 4);
				if (chunk == "fmt ")
				{
					channels = BitConverter.ToInt16(b, at + 10);
					frequency = BitConverter.ToInt32(b, at + 12);
					bits = BitConverter.ToInt16(b, at + 22);
				}
				else if (chunk == "data")
				{
					dataBytes = BitConverter.ToInt32(b, at + 4);
				}
			}
			return AudioClip.Create(name, dataBytes / Math.Max(1, channels * bits / 8), channels, frequency, false);
		}
	}
}
