/*
 * Holds one weight reading with its stability, weight type, unit and a revision number, all
 * settable, and supports copying and value comparison.
 */
using System;

namespace Melvania.ScaleLib.Scale
{
	public class WeightInfo : ICloneable
	{
		public decimal Weight { get; set; }

		public StableState StableState { get; set; }

		public WeightType WeightType { get; set; }

		public WeightUnit WeightUnit { get; set; }

		public UInt64 Revision { get; set; }

		public WeightInfo()
		{
			Weight = 0.0m;
			StableState = StableState.Unknown;
			WeightType = WeightType.Unknown;
			WeightUnit = WeightUnit.Unknown;
		}

		public WeightInfo(decimal weight)
		{
			Weight = weight;
			StableState = StableState.Unknown;
			WeightType = WeightType.Unknown;
			WeightUnit = WeightUnit.Unknown;
		}

		public WeightInfo(decimal weight, StableState isStable)
		{
			Weight = weight;
			StableState = isStable;
			WeightType = WeightType.Unknown;
			WeightUnit = WeightUnit.Unknown;
		}

		/// <summary>
		/// Copies all five properties, so drivers can hand out readings that callers may change
		/// freely.
		/// </summary>
		public object Clone()
		{
			return new WeightInfo
			{
				Weight = Weight,
				StableState = StableState,
				WeightType = WeightType,
				WeightUnit = WeightUnit,
				Revision = Revision
			};
		}

		/// <summary>
		/// Compares weight, stability, type and unit. Revision is ignored, so readings that differ
		/// only in revision are equal. The same reference returns true early.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (this == obj) return true;
			var i = (WeightInfo) obj;
			return Weight == i.Weight && StableState == i.StableState
										 && WeightType == i.WeightType
										 && WeightUnit == i.WeightUnit;
		}

		public override string ToString()
		{
			return $"WeightInfo[{Weight}; {WeightUnit}; {StableState}; {WeightType}]";
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
