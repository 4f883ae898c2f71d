using System;

namespace Melvania.ScaleLib.ScalePlugins.ModBusDynamic
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{C6D4E5F3-B4BE-4C63-A2AC-225A114ACB9C}");
	}
}
