/*
 * Feeds the same scale readings to the three weight processors and compares the reading indices at
 * which each raises PrintRequested. On emulated readings all three must print once per portion; on
 * a hand-made run they differ in what lets them print again.
 */
using System.Collections.Generic;
using System.Linq;
using Common.WeightProcessors;
using Melvania.ScaleLib.Scale;
using Xunit;

namespace SimplePacking.Tests.Common
{
	public class WeightProcessorTests
	{
		/// <summary>
		/// The indices of the readings at which the processor asked for a print.
		/// </summary>
		private static List<int> Requests(IWeightProcessor processor, List<WeightInfo> readings)
		{
			var requests = new List<int>();
			var index = 0;
			// The handler reads index as the loop advances it, so each request is tagged with the
			// reading that raised it.
			processor.PrintRequested += (s, e) => requests.Add(index);
			for (; index < readings.Count; index++)
				processor.AddWeigth(readings[index]);
			return requests;
		}

		[Fact]
		public void EachProcessorAsksOncePerEmulatedPortion()
		{
			List<WeightInfo> readings;
			do
			{
				var scale = new Melvania.ScaleLib.ScalePlugins.Emulator.Scale();
				readings = Enumerable.Range(0, 160).Select(_ => scale.GetWeightInfo()).ToList();
			}
			// Bizerba rightly does not tell apart two portions of the same weight.
			while (readings.Where(r => r.Weight > 0 && r.StableState == StableState.Stable).Select(r => r.Weight).Distinct().Count() != 3);
			// A portion is a positive stable reading that follows an unstable one.
			var portions = Enumerable.Range(1, readings.Count - 1).Where(i => readings[i].Weight > 0 &&
				readings[i].StableState == StableState.Stable && readings[i - 1].StableState == StableState.Unstable).ToList();
			Assert.Equal(3, portions.Count);

			foreach (var processor in new IWeightProcessor[] { new BizerbaWeightProcessor(0), new ZeroRequeiredWeightProcessor(0), new LessThanMinimumWeightProcessor(0) })
				Assert.Equal(portions, Requests(processor, readings));
		}

		[Fact]
		public void ProcessorsDifferInWhatLetsThemPrintAgain()
		{
			const StableState S = StableState.Stable, U = StableState.Unstable;
			var readings = new[] { (0.3m, S), (1m, U), (1m, S), (1m, S), (1.5m, S), (0.3m, S), (1.5m, S), (0m, S), (1.5m, U), (1.5m, S) }
				.Select(r => new WeightInfo(r.Item1, r.Item2)).ToList();
			// All three print at index 2, while the 0.3 at index 0 stays below the 0.5 given.
			// Bizerba prints again at 4, on a new stable weight, but not at 6 or 9, where 1.5
			// repeats. The zero-required processor waits for the 0 at 7 and prints at 9. The
			// less-than-minimum processor is let go by the 0.3 at 5 and by the 0 at 7, so it
			// prints at 6 and 9.
			Assert.Equal(new[] { 2, 4 }, Requests(new BizerbaWeightProcessor(0.5m), readings));
			Assert.Equal(new[] { 2, 9 }, Requests(new ZeroRequeiredWeightProcessor(0.5m), readings));
			Assert.Equal(new[] { 2, 6, 9 }, Requests(new LessThanMinimumWeightProcessor(0.5m), readings));
		}
	}
}
