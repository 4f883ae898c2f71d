/*
 * Tests the scale library: the emulator through ScaleWeightReceiver events, three serial plugins
 * fed by DeviceStream responders, and the enumerator's lookup by id. Each serial test hands a
 * plugin a stream with SetStream and polls GetWeightInfo until a reading appears. It then passes
 * null to SetStream so the plugin stops reading the stream. A malformed line, an unexpected reply
 * or a silent device must leave GetWeightInfo null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Melvania.ScaleLib;
using Melvania.ScaleLib.Scale;
using Xunit;

namespace SimplePacking.Tests.Scale
{
	public class ScaleTests
	{
		/// <summary>
		/// Polls up to 50 times, 100 ms apart (about 5 s), and returns the first non-null reading,
		/// or null.
		/// </summary>
		private static WeightInfo WaitForWeight(IScale scale)
		{
			for (var i = 0; i < 50; i++)
			{
				var weight = scale.GetWeightInfo();
				if (weight != null) return weight;
				Thread.Sleep(100);
			}
			return null;
		}

		/// <summary>
		/// The first stable weight reached from unstable readings and followed by a zero, or 0.
		/// </summary>
		private static int PortionPutOnAndTakenOff(List<WeightInfo> readings) =>
			Enumerable.Range(1, Math.Max(0, readings.Count - 1)).FirstOrDefault(i => readings[i].Weight > 0 && readings[i].StableState == StableState.Stable
				&& readings[i - 1].StableState == StableState.Unstable && readings.Skip(i).Any(r => r.Weight == 0));

		[Fact]
		public void EmulatorThroughReceiverPutsOnAPortionAndTakesItOff()
		{
			var readings = new List<WeightInfo>();
			var receiver = new ScaleWeightReceiver();
			// Events arrive on another thread, so the list is locked both here and when it is
			// scanned.
			receiver.WeightChanged += (s, e) => { lock (readings) readings.Add(e.WeightInfo); };
			receiver.ScaleId = Melvania.ScaleLib.ScalePlugins.Emulator.Scale.EmulatorId.ToString();
			// Stops early once a put-on-and-take-off cycle is seen; otherwise it gives up after 15
			// s and the assertion below fails.
			var deadline = DateTime.Now.AddSeconds(15);
			while (DateTime.Now < deadline)
			{
				lock (readings)
					if (PortionPutOnAndTakenOff(readings) > 0) break;
				Thread.Sleep(100);
			}
			receiver.Stop();

			Assert.True(PortionPutOnAndTakenOff(readings) > 0);
			Assert.All(readings, r => Assert.Equal(WeightUnit.kg, r.WeightUnit));
		}

		[Fact]
		public void ShtrihPrintReadsTheWeightReplyAndRefusesAnotherCodeAndASilentScale()
		{
			// Runs the same reply twice with one byte changed: the first value must yield 1.5 kg,
			// the second no weight at all.
			foreach (var (code, expected) in new[] { ((byte)0x3A, 1.5m), ((byte)0x3B, (decimal?)null) })
			{
				var scale = new Melvania.ScaleLib.ScalePlugins.ShtrihPrint.Scale();
				var answering = true;
				// The responder answers a request starting with 0x05 with a single 0x15 and an
				// 8-byte request with the weight reply. Any other request, or any request once
				// answering is false, gets no reply.
				scale.SetStream(new DeviceStream(request =>
					!answering ? null
					: request[0] == 0x05 ? new byte[] { 0x15 }
					: request.Length == 8 ? new byte[] { 0x06, 0x02, 0x08, code, 0x00, 0x10, 0xDC, 0x05, 0, 0, 0, 0 }
					: null));
				try
				{
					var weight = WaitForWeight(scale);
					Assert.Equal(expected, weight?.Weight);
					if (weight != null)
					{
						Assert.Equal(StableState.Stable, weight.StableState);
						Assert.Equal(WeightUnit.kg, weight.WeightUnit);
						// A scale that stops answering has no weight.
						answering = false;
						// Three seconds give the plugin time to notice the silence before
						// GetWeightInfo is checked.
						Thread.Sleep(3000);
						Assert.Null(scale.GetWeightInfo());
					}
				}
				finally { scale.SetStream(null); }
			}
		}

		[Fact]
		public void TensoMReadsBcdWithDecimalsSignAndStability()
		{
			var scale = new Melvania.ScaleLib.ScalePlugins.Tenso_M.Scale();
			// The same reply answers every request, and the plugin must parse it as -12.345 kg,
			// stable.
			scale.SetStream(new DeviceStream(request => new byte[] { 0xFF, 0x01, 0xC2, 0x45, 0x23, 0x01, 0x8B, 0x00 }));
			var weight = WaitForWeight(scale);
			scale.SetStream(null);
			Assert.Equal(-12.345m, weight.Weight);
			Assert.Equal(StableState.Stable, weight.StableState);
			Assert.Equal(WeightUnit.kg, weight.WeightUnit);

			// A connection that ends after its reply.
			scale = new Melvania.ScaleLib.ScalePlugins.Tenso_M.Scale();
			// The reply is one byte shorter and Ended is set, so reads after it return 0 instead
			// of timing out; the weight must still be read.
			scale.SetStream(new DeviceStream(request => new byte[] { 0xFF, 0x01, 0xC2, 0x45, 0x23, 0x01, 0x8B }) { Ended = true });
			weight = WaitForWeight(scale);
			scale.SetStream(null);
			Assert.Equal(-12.345m, weight?.Weight);

			scale = new Melvania.ScaleLib.ScalePlugins.Tenso_M.Scale();
			// A reply that differs in its first and last bytes must give no reading within a
			// second.
			scale.SetStream(new DeviceStream(request => new byte[] { 0x00, 0x01, 0xC2, 0x45, 0x23, 0x01, 0x03 }));
			Thread.Sleep(1000);
			Assert.Null(scale.GetWeightInfo());
			scale.SetStream(null);
		}

		[Fact]
		public void VishayTakesTheLargerFieldAndRefusesAMalformedLine()
		{
			var scale = new Melvania.ScaleLib.ScalePlugins.VISHAY_VT200_220.Scale();
			// With no responder, the queued initial line is the only data the stream ever yields.
			scale.SetStream(new DeviceStream(null, Encoding.ASCII.GetBytes("2+001.25 0-003.50\r\n")));
			var weight = WaitForWeight(scale);
			scale.SetStream(null);
			Assert.Equal(1.25m, weight.Weight);
			Assert.Equal(WeightType.Net, weight.WeightType);
			Assert.Equal(StableState.Stable, weight.StableState);
			Assert.Equal(WeightUnit.kg, weight.WeightUnit);

			scale = new Melvania.ScaleLib.ScalePlugins.VISHAY_VT200_220.Scale();
			// A line that cannot be parsed gives no reading.
			scale.SetStream(new DeviceStream(null, Encoding.ASCII.GetBytes("garbage\r\n")));
			Thread.Sleep(500);
			Assert.Null(scale.GetWeightInfo());
			scale.SetStream(null);
		}

		[Fact]
		public void EnumeratorOffersThePluginsAndFindsThemById()
		{
			var ids = ScaleEnumerator.Enumerate().Select(s => s.Id).ToList();
			Assert.Contains(Melvania.ScaleLib.ScalePlugins.Emulator.Scale.EmulatorId, ids);
			Assert.Contains(Melvania.ScaleLib.ScalePlugins.Tenso_M.Scale.Guid, ids);
			Assert.Contains(Melvania.ScaleLib.ScalePlugins.VISHAY_VT200_220.Scale.Guid, ids);
			Assert.Contains(new Melvania.ScaleLib.ScalePlugins.ShtrihPrint.Scale().Id, ids);
			// Exactly four plugins are registered.
			Assert.Equal(4, ids.Count);

			// Null, empty and unknown ids all give null instead of a scale.
			Assert.Null(ScaleEnumerator.GetScaleById((string)null));
			Assert.Null(ScaleEnumerator.GetScaleById(""));
			Assert.Null(ScaleEnumerator.GetScaleById(Guid.NewGuid().ToString()));
			Assert.Equal("Тензо-М", ScaleEnumerator.GetScaleById(Melvania.ScaleLib.ScalePlugins.Tenso_M.Scale.Guid.ToString()).GetFriendlyName());
		}
	}
}
