using System;

namespace Melvania.ScaleLib.ScalePlugins.MassaK_PTB
{
	/// <summary>
	/// Only the id is here: ScaleWeightReceiver picks this scale's port settings by it.
	/// </summary>
	public class Scale
	{
		public static Guid Guid => new Guid("{A9E9D8A8-DF6D-40D2-98D2-75715D14B948}");
	}
}
