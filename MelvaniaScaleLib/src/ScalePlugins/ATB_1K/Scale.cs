using System;

namespace Melvania.ScaleLib.ScalePlugins.ATB_1K
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{9A03257F-5B56-4379-A21A-B4853843AD39}");
	}
}
