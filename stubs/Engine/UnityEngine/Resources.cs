// Stand-in for UnityEngine.Resources: loads text assets from the resources folder on disk, Assets/Resources at the
// repository root (found upwards from the working folder and from this assembly), or the folder FENRINO_RESOURCES names.
// A path names a file without its extension. A ScriptableObject asset is a JSON file `<name>.asset` holding its
// serialized fields by name, and "m_Script" (the full name of its class) for loads that do not name the type.
// Prefabs and art are not files: loading them gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> _loaded = new Dictionary<string, TextAsset>();
		static string _folder;

		internal static string Folder
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("FENRINO_RESOURCES");
				if (!string.IsNullOrEmpty(env))
					return env;
				if (_folder == null)
					_folder = FindFolder(Directory.GetCurrentDirectory()) ?? FindFolder(AppContext.BaseDirectory)
						?? Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
				return _folder;
			}
		}

		static string FindFolder(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "Assets", "Resources");
				if (Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}

		// The file whose path without extension is `path` (a .meta file never counts).
		static string FindFile(string path)
		{
			string full = Path.Combine(Folder, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			return Directory.GetFiles(dir)
				.Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == stem)
				.OrderBy(f => f)
				.FirstOrDefault();
		}

		static TextAsset LoadText(string path)
		{
			string file = FindFile(path);
			if (file == null)
				return null;
			lock (_loaded)
			{
				if (!_loaded.TryGetValue(file, out TextAsset asset) || asset._destroyed)
				{
					asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
					_loaded[file] = asset;
				}
				return asset;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// A ScriptableObject from a .asset file, or else the file as a text asset; null when it is neither of the type asked.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null)
				return null;
			Object asset = file.EndsWith(".asset") ? LoadScriptable(file, systemTypeInstance) : LoadText(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static ScriptableObject LoadScriptable(string file, Type asked)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			Type type = asked;
			string script = (string)json["m_Script"];
			if (script != null)
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
				if (type == null)
					throw new TypeLoadException("No class " + script + " for " + file);
			}
			if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
				return null;
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (FieldInfo f in Placeholders.SerializedFields(type))
			{
				JToken value = json[f.Name];
				if (value != null)
					f.SetValue(so, value.ToObject(f.FieldType));
			}
			Placeholders.InitSerializedValues(so);
			so.name = Path.GetFileNameWithoutExtension(file);
			Messages.CallPlain(so, "Awake");
			Messages.CallPlain(so, "OnEnable");
			return so;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return LoadAll(path, typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		// Every asset in the folder `path` (and its subfolders).
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Folder, path.Replace('\\', '/'));
			if (!Directory.Exists(dir))
				return new Object[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Where(f => !f.EndsWith(".meta"))
				.OrderBy(f => f)
				.Select(f => Path.GetRelativePath(Folder, f))
				.Select(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)))
				.Distinct()
				.Select(p => Load(p, systemTypeInstance))
				.Where(o => o != null)
				.ToArray();
		}

		internal static void ResetCache()
		{
			lock (_loaded)
				_loaded.Clear();
			_folder = null;
		}
	}
}
