using System;
using System.IO;
using Melvania.ScaleLib.Scale;

namespace Melvania.ScaleLib.ScalePlugins.Emulator
{
	/// <summary>
	/// A scale without a port. Each reading moves on one step of a portion put on the platform and
	/// taken off: zero, unstable readings up to the portion's weight, that weight stable for a few
	/// seconds at ScaleControl's 100 ms polling, unstable readings down, and zero again. Every
	/// portion weighs something else.
	/// </summary>
	public class Scale : IScale
	{
		public static Guid EmulatorId => new Guid("{6B1E3C5A-0F2D-4C8B-9A71-3D5E8F2A4B60}");

		private const int ZeroSteps = 15;
		private const int RiseSteps = 5;
		private const int StableSteps = 30;
		private const int FallSteps = 3;

		private readonly object m_sync = new object();
		private readonly Random m_random = new Random();
		private int m_step;
		private decimal m_portionWeight;

		public Guid Id => EmulatorId;

		public string GetFriendlyName() => "Эмулятор весов";

		public WeightInfo GetWeightInfo()
		{
			lock (m_sync)
			{
				if (m_step == 0)
				{
					// 0.200 to 2.500 kg, in grams.
					m_portionWeight = m_random.Next(200, 2501) / 1000m;
				}

				var step = m_step;
				m_step = (m_step + 1) % (ZeroSteps + RiseSteps + StableSteps + FallSteps);

				var weight = 0m;
				var state = StableState.Stable;
				if (step >= ZeroSteps + RiseSteps + StableSteps)
				{
					weight = Math.Round(m_portionWeight * (ZeroSteps + RiseSteps + StableSteps + FallSteps - step) / (FallSteps + 1), 3);
					state = StableState.Unstable;
				}
				else if (step >= ZeroSteps + RiseSteps)
				{
					weight = m_portionWeight;
				}
				else if (step >= ZeroSteps)
				{
					// Overshoots a little on the way up, as a dropped portion does.
					weight = Math.Round(m_portionWeight * (step - ZeroSteps + 1) / RiseSteps * 1.05m, 3);
					state = StableState.Unstable;
				}

				return new WeightInfo(weight, state) { WeightType = WeightType.Gross, WeightUnit = WeightUnit.kg };
			}
		}

		public void SetStream(Stream stream)
		{
		}
	}
}
