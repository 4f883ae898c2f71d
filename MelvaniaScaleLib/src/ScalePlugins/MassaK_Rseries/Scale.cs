using System;

namespace Melvania.ScaleLib.ScalePlugins.MassaK_Rseries
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{81D5E43A-2FF2-42DD-82DC-15783161D75A}");
	}
}
