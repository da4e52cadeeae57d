// Engine stand-in: Resources reads the folder Resources/ at the repo root (or GAME_RESOURCES_PATH).
// Text files are TextAssets, .png textures (an empty file is a blank placeholder), .ttf fonts,
// .wav clips, and .prefab files GameObject trees in the plain XML form read by Prefab below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".bytes" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static List<string> roots;

		internal static List<string> Roots
		{
			get
			{
				if (roots != null) return roots;
				roots = new List<string>();
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
				if (!string.IsNullOrEmpty(env)) roots.AddRange(env.Split(Path.PathSeparator));
				else
					foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
						for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
							if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(d.FullName, "Resources")))
							{
								if (!roots.Contains(Path.Combine(d.FullName, "Resources"))) roots.Add(Path.Combine(d.FullName, "Resources"));
								break;
							}
				return roots;
			}
		}

		static IEnumerable<string> FilesFor(string path)
		{
			foreach (string root in Roots)
			{
				string full = Path.Combine(root, path.Replace('\\', '/'));
				string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
				if (!Directory.Exists(dir)) continue;
				foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
					if (Path.GetFileNameWithoutExtension(f) == file) yield return f;
			}
		}

		static Object LoadFile(string file)
		{
			if (cache.TryGetValue(file, out Object cached) && cached) return cached;
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			Object asset = null;
			if (textExtensions.Contains(ext)) asset = new TextAsset(name, File.ReadAllBytes(file));
			else if (ext == ".png")
			{
				var t = new Texture2D(1, 1) { name = name };
				t.LoadImage(File.ReadAllBytes(file));
				asset = t;
			}
			else if (ext == ".ttf") asset = new Font(name);
			else if (ext == ".wav") asset = AudioClip.FromFile(name, File.ReadAllBytes(file));
			else if (ext == ".prefab") asset = Prefab.Read(file);
			if (asset != null) cache[file] = asset;
			return asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			foreach (string f in FilesFor(path))
			{
				Object o = LoadFile(f);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var found = new List<Object>();
			foreach (string root in Roots)
			{
				string dir = Path.Combine(root, path ?? "");
				IEnumerable<string> files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal) : FilesFor(path);
				foreach (string f in files)
				{
					Object o = LoadFile(f);
					if (o != null && systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
				}
			}
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(key);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
