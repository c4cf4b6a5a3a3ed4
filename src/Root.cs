/*
 * The game's data: the packs of levels and the bundles they are grouped in, from Resources/Root.json,
 * and the player's progress. Once read, every object gets its saved record, and each level its
 * place.
 */
using System.Runtime.Serialization;

namespace Data
{
	public class Root
	{
		public Pack[] packs;
		public SaveData gameData = new SaveData();
		public PackBundle packBundle;

		[OnDeserialized]
		private void OnLoaded(StreamingContext context)
		{
			gameData.LoadContext("gameData");
			packBundle.LoadContext("packBundle");
			for(int i = 0; i < packs.Length; ++i)
			{
				packs[i].LoadContext(string.Format("pack{0}", i));
				for(int j = 0; j < packs[i].levels.Length; ++j)
				{
					packs[i].levels[j].packIndex = i;
					packs[i].levels[j].levelIndex = j;
					packs[i].levels[j].LoadContext(string.Format("level{0}_{1}", i, j));
				}
			}
		}
	}
}
