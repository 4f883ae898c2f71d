using System;

namespace Melvania.ScaleLib.ScalePlugins.Mera_Auto
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{45AB5C48-8A53-4F4C-BA84-A98DE5F714F5}");
	}
}
