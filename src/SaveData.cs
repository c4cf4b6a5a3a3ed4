/*
 * The player's progress: the level to play, the words found on it, and the cookie jar counts.
 */
using System.Collections.Generic;

namespace Data
{
	public class SaveData : ContextHolder<SaveData.Record>
	{
		public class Record
		{
			public int currentPackIndex;
			public int currentLevelIndex;
			public List<string> saveWord;
			public int totalCookieJarCount;
			public int cookieJarRewardCount;
		}
	}
}
