/*
 * Keeps at most one ScaleControl running for the current ScaleId and ScalePort and republishes its
 * WeightChanged events with itself as sender. Changing either property to a new value stops the
 * old control and starts a new one, with serial settings chosen by the scale's Guid. A start is
 * tried up to ten times, 200 ms apart.
 */
using System;
using System.IO.Ports;
using System.Threading;
using Melvania.Logs;

namespace Melvania.ScaleLib.Scale
{
	public class ScaleWeightReceiver
	{
		private ScaleControl m_scaleControl;
		private string m_scalePort;
		private string m_scaleId;


		public event EventHandler<WeightChangedEventArgs> WeightChanged;

		public string ScalePort
		{
			get { return m_scalePort; }
			set
			{
				// Assigning the same value does nothing. A new value restarts the scale on the
				// caller's thread, which waits through any retries.
				if (m_scalePort == value) { return; }
				m_scalePort = value;
				RestartScale();
			}
		}
		public string ScaleId
		{
			get { return m_scaleId; }
			set
			{
				if (m_scaleId == value) { return; }
				m_scaleId = value;
				RestartScale();
			}
		}

		private void RestartScale()
		{
			Stop();

			// Without both a port and an id nothing starts, unless the id is the emulator's, which
			// needs no port.
			if (string.IsNullOrEmpty(ScalePort) || string.IsNullOrEmpty(ScaleId))
			{
				if (ScaleId != ScalePlugins.Emulator.Scale.EmulatorId.ToString())
				{
					return;
				}
			}

			// Example: a port that fails to open on each attempt gives ten tries with a 200 ms
			// pause after each, and the loop then ends with no control running.
			int tries = 10;
			while (tries > 0)
			{
				Guid id;
				try
				{
					// A malformed id becomes Guid.Empty and gets the default settings. Start then
					// throws ScaleException, which stops the retries.
					id = new Guid(ScaleId);
				}
				catch (Exception)
				{
					id = Guid.Empty;
				}
				if (id.Equals(ScalePlugins.ATB.Scale.Guid) || id.Equals(ScalePlugins.ATB_1K.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.ATB.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 4800, StopBits.One, Parity.Even, 8);
				}
				else if (id.Equals(ScalePlugins.MassaK_PTB.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.MassaK_PTB.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 57600, StopBits.One, Parity.None, 8);
				}
				else if (id.Equals(ScalePlugins.MassaK_Rseries.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.MassaK_Rseries.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 57600, StopBits.One, Parity.None, 8);
				}
				else if (id.Equals(ScalePlugins.Mera_Auto.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.Mera_Auto.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 115200, StopBits.One, Parity.None, 8);
				}
				else if (id.Equals(ScalePlugins.VISHAY_VT200_220.Scale.Guid) || id.Equals(ScalePlugins.ShekelMERAV.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.VISHAY_VT200_220.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 2400, StopBits.One, Parity.None, 8);
				}
				else if (id.Equals(ScalePlugins.ModBusDynamic.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.ModBusDynamic.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 115200, StopBits.One, Parity.None, 8);
				}
				else if (id.Equals(ScalePlugins.Tenso_M.Scale.Guid))
				{
					Logger.Trace("ScalePlugins.Tenso_M.Scale.Guid");
					m_scaleControl = new ScaleControl(ScaleId, ScalePort, 19200, StopBits.One, Parity.None, 8);
				}
				else
				{
					Logger.Trace(ScaleId + " on port " + ScalePort);
					m_scaleControl = new ScaleControl(ScaleId, ScalePort);
				}

				// The handler is attached before Start because the thread can raise events as soon
				// as it runs.
				m_scaleControl.WeightChanged += ScaleControlOnWeightChanged;

				try
				{
					m_scaleControl.Start();
				}
				catch (Exception e)
				{

					// An unknown scale is not tried again.
					tries = e is ScaleException ? 0 : tries - 1;

					// The failed control is unhooked and disposed, which joins its thread if one
					// started, before a fresh control is built.
					m_scaleControl.WeightChanged -= ScaleControlOnWeightChanged;
					m_scaleControl.Dispose();
					m_scaleControl = null;
					Logger.Trace($"Can't start scale {ScaleId} on {ScalePort}. {Logger.FormatException(e, false)}, tries left {tries}");
					Thread.Sleep(200); // Sleep 200
					continue;
				}

				break;
			}
		}

		public void Stop()
		{
			if (m_scaleControl != null)
			{
				// Unhooking first keeps events from the stopping thread away from subscribers.
				m_scaleControl.WeightChanged -= ScaleControlOnWeightChanged;
				m_scaleControl.Dispose();
			}
			m_scaleControl = null;
		}

		private void ScaleControlOnWeightChanged(object sender, WeightChangedEventArgs weightChangedEventArgs)
		{
			WeightChanged?.Invoke(this, weightChangedEventArgs);
		}
	}

	public class WeightChangedEventArgs : EventArgs
	{
		public readonly WeightInfo WeightInfo;

		public WeightChangedEventArgs(WeightInfo info)
		{
			WeightInfo = info;
		}
	}
}
