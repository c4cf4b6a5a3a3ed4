// Stand-in for UnityEngine's Resources and TextAsset: Load<TextAsset>("a/b") reads the shipped file
// Resources/a/b.* beside the program.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string directory = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(directory)) return null;
			string file = Directory.GetFiles(directory, stem + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = stem };
		}
	}
}
