using System;
using Melvania.ScaleLib.Scale;

namespace Common.WeightProcessors
{
	public interface IWeightProcessor
	{
		void AddWeigth(WeightInfo weightInfo);

		/// <summary>
		/// The last reading.
		/// </summary>
		WeightInfo Weight { get; }

		event EventHandler PrintRequested;
	}

	/// <summary>
	/// Asks for a print once per portion: at a stable reading of a portion (above zero and at
	/// least the minimum) when the kind's rule has let it since the last print. The first
	/// portion after start prints.
	/// </summary>
	public abstract class WeightProcessor : IWeightProcessor
	{
		private readonly decimal m_minStableWeight;
		private bool m_ready = true;

		protected WeightProcessor(decimal minStableWeight)
		{
			m_minStableWeight = minStableWeight;
		}

		public WeightInfo Weight { get; private set; }

		public event EventHandler PrintRequested;

		protected decimal? PrintedWeight { get; private set; }

		/// <summary>
		/// Whether this reading lets the next portion print; heavy: above zero and at least the
		/// minimum.
		/// </summary>
		protected abstract bool Rearms(WeightInfo weightInfo, bool heavy);

		public void AddWeigth(WeightInfo weightInfo)
		{
			Weight = weightInfo;
			var heavy = weightInfo.Weight > 0 && weightInfo.Weight >= m_minStableWeight;
			m_ready |= Rearms(weightInfo, heavy);
			if (!m_ready || !heavy || weightInfo.StableState != StableState.Stable)
				return;
			m_ready = false;
			PrintedWeight = weightInfo.Weight;
			PrintRequested?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Prints again when the stable weight differs from the last print's.
	/// </summary>
	public class BizerbaWeightProcessor : WeightProcessor
	{
		public BizerbaWeightProcessor(decimal minStableWeight) : base(minStableWeight) { }

		protected override bool Rearms(WeightInfo weightInfo, bool heavy) =>
			heavy && weightInfo.StableState == StableState.Stable && weightInfo.Weight != PrintedWeight;
	}

	/// <summary>
	/// Prints again after the platform returned to zero.
	/// </summary>
	public class ZeroRequeiredWeightProcessor : WeightProcessor
	{
		public ZeroRequeiredWeightProcessor(decimal minStableWeight) : base(minStableWeight) { }

		protected override bool Rearms(WeightInfo weightInfo, bool heavy) => weightInfo.Weight <= 0;
	}

	/// <summary>
	/// Prints again after the weight fell below the minimum (or to zero).
	/// </summary>
	public class LessThanMinimumWeightProcessor : WeightProcessor
	{
		public LessThanMinimumWeightProcessor(decimal minStableWeight) : base(minStableWeight) { }

		protected override bool Rearms(WeightInfo weightInfo, bool heavy) => !heavy;
	}
}
