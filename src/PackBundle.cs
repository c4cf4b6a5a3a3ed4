/*
 * The bundles the packs are grouped in, in pack order: bundle i holds the next bundlecount[i] packs.
 */
namespace Data
{
	public class PackBundle : ContextHolder<PackBundle.Record>
	{
		public string[] bundlenames;
		public int[] bundlecount;
		public string[] bundledesc;

		public class Record
		{
			// The last bundle whose completion was celebrated; -1 when none was.
			public int lastClearBundle = -1;
		}
	}
}
