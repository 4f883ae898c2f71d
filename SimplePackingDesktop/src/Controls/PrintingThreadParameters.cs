using Common.Label;

namespace SimplePackingDesktop.Controls
{
	/// <summary>
	/// Initial: nothing started; Printing: a run is printing; Paused and Errored: a run waits to be
	/// continued.
	/// </summary>
	public enum CurrentState { Initial, Printing, Paused, Errored }

	/// <summary>
	/// One print run: the label, the copies of each and how many labels are left.
	/// </summary>
	public class PrintingThreadParameters
	{
		public LabelTemplate2024 LabelTemplate { get; set; }
		public int NumberOfCopies { get; set; }
		public int RequiredLabels { get; set; }
	}
}
