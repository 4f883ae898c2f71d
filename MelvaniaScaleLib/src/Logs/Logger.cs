/*
 * Writes the scale library's log lines to System.Diagnostics.Trace, each stamped with the local
 * time to the millisecond and its message type. The shorthand methods only pick the type, and the
 * format overloads run string.Format first.
 */
using System;
using System.Diagnostics;

namespace Melvania.Logs
{
	/// <summary>
	/// The scale library's log. Every message goes to System.Diagnostics.Trace with its type.
	/// </summary>
	public static class Logger
	{
		public enum MessageType { Trace, Info, Warning, Error }

		public static void Message(MessageType messageType, string message)
		{
			System.Diagnostics.Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {messageType}: {message}");
		}

		public static void Trace(string message) => Message(MessageType.Trace, message);

		/// <summary>
		/// string.Format throws if the format refers to an argument index beyond args.
		/// </summary>
		public static void Trace(string format, params object[] args) => Message(MessageType.Trace, string.Format(format, args));

		public static void Info(string message) => Message(MessageType.Info, message);

		public static void Warning(string format, params object[] args) => Message(MessageType.Warning, string.Format(format, args));

		public static void Error(string message) => Message(MessageType.Error, message);

		public static void Error(Exception exception) => Message(MessageType.Error, FormatException(exception));

		public static string FormatException(Exception exception, bool withStackTrace = true)
		{
			// Inner exceptions are chained after " -> " by recursion, each with its type name and
			// message, but only the outermost stack trace is appended, e.g. "IOException: read
			// failed -> TimeoutException: no reply" followed by the outer trace.
			var text = exception.GetType().Name + ": " + exception.Message;
			if (exception.InnerException != null)
				text += " -> " + FormatException(exception.InnerException, false);
			return withStackTrace ? text + Environment.NewLine + exception.StackTrace : text;
		}
	}
}
