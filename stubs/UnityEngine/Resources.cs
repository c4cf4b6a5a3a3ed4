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
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string stem = Path.GetFileName(full);
			string file = Directory.GetFiles(Path.GetDirectoryName(full), stem + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
			return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = stem };
		}
	}
}
