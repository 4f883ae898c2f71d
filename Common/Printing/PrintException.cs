using System;

namespace SimplePacking.Model.OperatorWorkplace
{
	public enum PrintState
	{
		/// <summary>
		/// The printer is installed but its settings are not valid (PrinterSettings.IsValid).
		/// </summary>
		Invalid,
	}

	/// <summary>
	/// The printer reports a state in which it cannot print.
	/// </summary>
	public class PrintException : Exception
	{
		public PrintException(PrintState printState) : base($"Принтер не готов: {printState}")
		{
			PrintState = printState;
		}

		public PrintState PrintState { get; }
	}
}
