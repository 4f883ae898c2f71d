using System;

namespace Melvania.ScaleLib.ScalePlugins.ATB
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{5E8EC145-F09E-4817-9F09-A3331E4BC83F}");
	}
}
