using System;
using System.IO;

namespace Melvania.ScaleLib.Scale
{
	public enum StableState { Unknown, Stable, Unstable }

	public enum WeightType { Unknown, Net, Gross }

	public enum WeightUnit { Unknown, kg }

	/// <summary>
	/// A scale plugin. ScaleControl gives it the port's stream and polls its last reading.
	/// </summary>
	public interface IScale
	{
		Guid Id { get; }

		string GetFriendlyName();

		/// <summary>
		/// The last reading, or null when there is none.
		/// </summary>
		WeightInfo GetWeightInfo();

		/// <summary>
		/// Null detaches the plugin from its stream.
		/// </summary>
		void SetStream(Stream stream);
	}

	public interface IScaleSupportVariables : IScale
	{
	}
}
