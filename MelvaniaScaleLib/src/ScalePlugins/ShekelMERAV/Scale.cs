using System;

namespace Melvania.ScaleLib.ScalePlugins.ShekelMERAV
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{041A4982-E78A-4A65-9FAB-97863F03A1F2}");
	}
}
