using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Common;
using Common.Fonts;
using HonestSign.Controls;
using Microsoft.Extensions.DependencyInjection;
using SimplePacking.Model.Common.Services;
using SimplePacking.Model.Common.Services.ApplicationData;
using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Services.License;
using SimplePacking.Tests.Services;
using SimplePackingDesktop;
using Xunit;

namespace SimplePacking.Tests.Desktop
{
	/// <summary>
	/// Puts the desktop program in the state its operator leaves it in: the sample project's demo
	/// package opened, the label printer chosen; and answers its modal dialogs.
	/// </summary>
	internal static class DesktopFixture
	{
		public const string PdfFolder = "/var/spool/cups-pdf/LabelPrinter";

		private static readonly Queue<DialogResult> mS_answers = new Queue<DialogResult>();
		private static readonly HashSet<string> mS_pdfs = new HashSet<string>();
		private static readonly HashSet<Form> mS_answered = new HashSet<Form>();
		private static System.Threading.Timer mS_timer;

		/// <summary>
		/// The text of every modal dialog shown (a message box's message, else the caption).
		/// </summary>
		public static List<string> Dialogs { get; } = new List<string>();

		/// <summary>
		/// Writes the sample project as a demo package, as the model services' example does, and
		/// opens it as the settings window does.
		/// </summary>
		public static string PrepareProject()
		{
			var spb = Path.Combine(Path.GetTempPath(), "sample-" + Guid.NewGuid().ToString("N") + ".spb");
			var project = new Project();
			project.Load(Paths.SampleProject, new FontsService(Path.GetTempPath()));
			using (var services = new ServiceCollection().AddLogging().AddSingleton<IApplicationData>(new AppData { ConfigDirectory = Path.GetTempPath() })
				.AddSingleton<ILicenseService, LicenseServiceStub>().AddSimplePackingModelCommonServices().BuildServiceProvider())
				File.WriteAllBytes(spb, services.GetRequiredService<ISpbCreator>().CreateSbpDemoAsync(project, CancellationToken.None).Result.Value);
			Settings.Instance.CurrentProject = spb;
			Settings.Instance.PrinterPortionId = Settings.Instance.PrinterBoxId = Settings.Instance.PrinterPalletId = "LabelPrinter";
			Settings.Instance.IsUseScanner = false;
			Program.Project = null;
			lock (mS_answers)
			{
				Dialogs.Clear();
				mS_answers.Clear();
			}
			NewPdfs();
			// Dialogs are found from a thread of their own and answered on the thread that shows
			// them, whichever thread a test runs on.
			mS_timer ??= new System.Threading.Timer(_ => AnswerDialogs(), null, 50, 50);
			return spb;
		}

		/// <summary>
		/// The answers to the next dialogs, in order; after them every dialog gets Yes or OK.
		/// </summary>
		public static void Answer(params DialogResult[] answers)
		{
			lock (mS_answers)
				foreach (var answer in answers)
					mS_answers.Enqueue(answer);
		}

		private static void AnswerDialogs()
		{
			lock (mS_answers)
			{
				Form[] forms;
				try
				{
					forms = Application.OpenForms.Cast<Form>().ToArray();
				}
				catch (InvalidOperationException)
				{
					return;
				}
				foreach (var form in forms.Where(f => f.Modal && f.Visible && mS_answered.Add(f)))
				{
					var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					var buttons = (MessageBoxButtons?)form.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
					Dialogs.Add(message != null ? (string)message.GetValue(form) : form.Text);
					var answer = mS_answers.Count > 0 ? mS_answers.Dequeue() : buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
					form.BeginInvoke(new Action(() => form.DialogResult = answer));
				}
			}
		}

		/// <summary>
		/// The mode as the main window shows it: in the window, initialized, its printers found.
		/// </summary>
		public static T ShowMode<T>(Form form) where T : Control, IBaseControl, new()
		{
			var mode = new T { Dock = DockStyle.Fill };
			form.Controls.Add(mode);
			form.Show();
			mode.Initialize();
			WaitForPrinters(Field<Printer>(mode, "m_printer"));
			return mode;
		}

		/// <summary>
		/// The printer finds its printers in the background.
		/// </summary>
		public static void WaitForPrinters(Printer printer) =>
			Assert.True(WaitFor(() => Field<object>(printer, "m_portionPrinter") != null));

		/// <summary>
		/// Pumps the UI's messages until the condition holds or the time is up.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int seconds = 30)
		{
			var deadline = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > deadline)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>
		/// The PDFs the label printer wrote since the last call.
		/// </summary>
		public static List<string> NewPdfs()
		{
			var all = Directory.Exists(PdfFolder) ? Directory.GetFiles(PdfFolder, "*.pdf") : new string[0];
			var added = all.Where(f => mS_pdfs.Add(f)).ToList();
			return added;
		}

		/// <summary>
		/// A private field or method of a control, as its handlers reach it.
		/// </summary>
		public static T Field<T>(object owner, string name) =>
			(T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

		public static object Call(object owner, string name, params object[] args) =>
			owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
	}
}
