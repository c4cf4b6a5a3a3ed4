/*
 * The extra words: valid words that are no answer of the level, shipped upper case one a line in
 * Resources/words.txt. LoadVocabulary takes in those that begin with the given two letters, and
 * IsExtraWord is true for a word taken in.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vocabulary : Singleton<Vocabulary>
{
	private string[] allWords;
	private HashSet<string> loadedWords = new HashSet<string>();

	public void LoadVocabulary(string twoLetters)
	{
		if(allWords == null)
		{
			allWords = Resources.Load<TextAsset>("words").text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		}

		for(int i = 0; i < allWords.Length; ++i)
		{
			if(allWords[i].StartsWith(twoLetters, System.StringComparison.Ordinal))
			{
				loadedWords.Add(allWords[i]);
			}
		}
	}

	public bool IsExtraWord(string word)
	{
		return loadedWords.Contains(word);
	}
}
