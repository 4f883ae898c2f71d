/*
 * Turns a status into a journal record of the selected product and operator and hands it to the
 * subscribers of RecordAdded. JournalWriter is one such subscriber: it appends each record to a
 * CSV file for as long as it stays subscribed.
 */
using System;
using System.IO;
using System.Text;

namespace Common
{
	public enum JournalRecordStatus { Printed, BoxClosed, PalletClosed }

	public class JournalRecord : EventArgs
	{
		public DateTime DateTime { get; set; }
		public JournalRecordStatus Status { get; set; }
		public int ProductId { get; set; }
		public string ProductName { get; set; }
		public string OperatorName { get; set; }
	}

	/// <summary>
	/// The workplace's journal: what was printed and closed, for which product and by whom.
	/// </summary>
	public class Journal
	{
		private readonly Project m_project;

		public event EventHandler<JournalRecord> RecordAdded;

		public Journal(Project project)
		{
			m_project = project;
		}

		public void AddRecord(JournalRecordStatus status)
		{
			// With no subscribers the record is not built and the selected rows are not read.
			// Otherwise SelectedProduct must be set, with an int Id and a string Name, while a
			// missing operator gives an empty name.
			RecordAdded?.Invoke(this, new JournalRecord
			{
				DateTime = DateTime.Now,
				Status = status,
				ProductId = (int)m_project.SelectedProduct["Id"],
				ProductName = (string)m_project.SelectedProduct["Name"],
				OperatorName = m_project.SelectedOperator?["Name"] as string ?? string.Empty
			});
		}
	}

	/// <summary>
	/// Appends each record of a journal to a CSV file (";"-separated, UTF-8) until disposed.
	/// </summary>
	public class JournalWriter : IDisposable
	{
		private readonly string m_fileName;
		private readonly Journal m_journal;

		public JournalWriter(string fileName, Journal journal)
		{
			m_fileName = fileName;
			m_journal = journal;
			m_journal.RecordAdded += Write;
		}

		private void Write(object sender, JournalRecord record)
		{
			// The header goes in only when the file does not exist yet, so it heads a new file
			// exactly once.
			var header = File.Exists(m_fileName) ? string.Empty : "Дата;Событие;Id номенклатуры;Номенклатура;Оператор" + Environment.NewLine;
			File.AppendAllText(m_fileName, header + string.Join(";", record.DateTime.ToString("yyyy-MM-dd HH:mm:ss"), record.Status,
				record.ProductId, record.ProductName, record.OperatorName) + Environment.NewLine, Encoding.UTF8);
		}

		/// <summary>
		/// Unsubscribing stops further writes; the file is opened per record, so nothing is left
		/// open.
		/// </summary>
		public void Dispose() => m_journal.RecordAdded -= Write;
	}
}
