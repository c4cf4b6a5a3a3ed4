/*
 * One level: the letters on the plates and a width x height board of cells (index y * width + x).
 * words[i] stands on the cells of group i of answers ('/' between groups, ',' between cells);
 * visibleanswers and visiblewords give letters shown from the start the same way. bonus, when
 * set, is the bonus word, its cells and the cells each of them is linked with.
 */
using System.Collections.Generic;

namespace Data
{
	public class Level : ContextHolder<Level.Record>
	{
		public int packIndex;
		public int levelIndex;
		public char[] spellings;
		public string[] words;
		public string answers;
		public string visibleanswers;
		public string[] visiblewords;
		public int width;
		public int height;
		public string[] bonus;
		public bool isSpecialLevel;

		public class Record
		{
			public bool isClear;
			public List<string> extraWords;
			public List<int> hintIndex;
		}
	}
}
