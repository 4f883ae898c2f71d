// TEMPORARY skeleton so the program builds; the single-mode work replaces this file.
namespace SimplePackingDesktop.Controls
{
	public partial class SingleModeControlEx
	{
		private void InitializeComponent() { }
		public void Deinitialize() { }
		private System.Data.DataRow GetSelectedTara() => null;
		private void UpdateOperatorVariables() { }
		private void UpdateNomenclatureVariables() { }
		private void M_scanner_OnReadBarcodeAsync(string barcode) { }
		private void WeightProcessorInit() { }
		private void UpdateContainterVariables() { }
		private void UpdateBoxVariables() { }
		private void UpdatePortionVariables() { }
		private void AddPLUKeyboard() { }
		private void UpdateLabels() { }
	}
}
