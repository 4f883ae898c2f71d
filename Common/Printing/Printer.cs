using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace SimplePacking.Model.OperatorWorkplace.Services.Printer
{
	/// <summary>
	/// An installed printer: Id is its queue name.
	/// </summary>
	public class Printer
	{
		public string Id { get; set; }

		public int DPI { get; set; }
	}

	public interface IPrinterEnumeratorService
	{
		Task<IReadOnlyList<Printer>> EnumerablePrintersAsync(CancellationToken cancellationToken);
	}

	public interface IPrinterServiceManager
	{
		/// <summary>
		/// Prints the image at its physical size (pixels / its DPI) on a page of that size.
		/// Fails when the printer is missing or printing fails; throws PrintException when the
		/// printer reports a bad state.
		/// </summary>
		Task<Result> PrintAsync(Printer printer, Image image, int copies, CancellationToken cancellationToken);
	}
}
