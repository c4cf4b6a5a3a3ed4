/*
 * A pack of levels; clearing its last level pays reward coins.
 */
namespace Data
{
	public class Pack : ContextHolder<Pack.Record>
	{
		public string name;
		public Level[] levels;
		public int reward;

		public class Record
		{
			public bool isClearPack;
		}
	}
}
