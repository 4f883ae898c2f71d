/*
 * Appends each message to one file as a line of local time to the millisecond, its level and its
 * text.
 */
using System;
using System.IO;

namespace Bs.Logs
{
	/// <summary>
	/// The program's log: one line per message, appended to a file.
	/// </summary>
	public class Logger
	{
		private readonly string m_fileName;
		private readonly object m_sync = new object();

		public Logger(string fileName)
		{
			m_fileName = fileName;
		}

		private void Write(string level, string message)
		{
			// The lock keeps lines written by threads sharing this logger from interleaving in the
			// file.
			lock (m_sync)
				File.AppendAllText(m_fileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{Environment.NewLine}");
		}

		public void Info(string message) => Write("INFO", message);

		public void Warn(string message) => Write("WARN", message);

		public void Error(Exception exception) => Write("ERROR", exception.ToString());
	}
}
