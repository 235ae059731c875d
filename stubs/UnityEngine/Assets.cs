// Stand-in for Unity's assets and their components (TextAsset, Sprite, Texture, AudioClip, AudioSource,
// TextMesh, SpriteRenderer), Resources over the Resources folder beside the program, and PlayerPrefs kept
// in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Blank: no image is drawn here.
	/// </summary>
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("AudioSource.Play: " + clip?.name);
		}

		public void Stop() => isPlaying = false;

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("AudioSource.PlayClipAtPoint: " + clip.name);
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public static class Resources
	{
		private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object =>
			LoadAll<T>(Path.GetDirectoryName(path)).FirstOrDefault(asset => asset.name == Path.GetFileName(path));

		/// <summary>
		/// A TextAsset for each .txt or .xml file and a blank Sprite for each .png file, named by the file.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).OfType<T>().ToArray();
		}

		private static Object Asset(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file))
			{
				case ".txt":
				case ".xml":
					return new TextAsset { name = name, text = File.ReadAllText(file) };
				case ".png":
					return new Sprite { name = name };
				default:
					return null;
			}
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		private static Dictionary<string, int> Values => values ?? (values = File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>());

		internal static void Reload() => values = null;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => Values[key] = value;

		public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
	}
}
