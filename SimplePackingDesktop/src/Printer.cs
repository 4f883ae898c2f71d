/*
 * Prints label templates on one of three device printers (portion, box or pallet), chosen by the
 * printer ids stored in Settings. The constructor starts an asynchronous lookup of the available
 * printers. Later, PrintAsync picks the printer that matches the template's kind, builds or reuses
 * a cached diagram control for the template, exports it to an image, and sends that image to the
 * printer service with the requested copy count. The exported image is also saved as
 * last_label.png and kept in LastLabel, so RepeatLast can send one more copy to the printer used
 * last. Dispose releases every cached control.
 */
using Common.Label;
using Common.Labels.BarcodeLabels;

using DevExpress.XtraDiagram;

using FluentResults;

using Microsoft.Extensions.DependencyInjection;

using SimplePacking.Model.OperatorWorkplace.Services.Printer;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using DevicePrinter = SimplePacking.Model.OperatorWorkplace.Services.Printer.Printer;

namespace SimplePackingDesktop
{
    public class Printer : IDisposable
    {
        public Printer(Common.Project project, bool isDemoMode)
        {
            _isDemoMode = isDemoMode;
            m_fontsService = Program.FontsService;
            AssignPrinters();
        }

        /// <summary>
        /// The constructor does not await this method, so the three printer fields stay null until
        /// enumeration finishes; a print requested before then returns the "printer not selected"
        /// message. Each field gets the first printer whose Id equals the matching Settings id, or
        /// null when none matches or the setting is missing.
        /// </summary>
        private async void AssignPrinters()
        {
            using var serviceScope = ServiceLocator.ServiceProvider.CreateScope();

            var enumerablePrinters = serviceScope.ServiceProvider.GetRequiredService<IPrinterEnumeratorService>();
            using var cancellationTokenSource = new CancellationTokenSource();
            var printers = await enumerablePrinters.EnumerablePrintersAsync(cancellationTokenSource.Token);
            m_portionPrinter = printers.FirstOrDefault(p => p.Id == Settings.Instance.PrinterPortionId);
            m_boxPrinter = printers.FirstOrDefault(p => p.Id == Settings.Instance.PrinterBoxId);
            m_palletPrinter = printers.FirstOrDefault(p => p.Id == Settings.Instance.PrinterPalletId);
        }

        private DevicePrinter m_portionPrinter;
        private DevicePrinter m_boxPrinter;
        private DevicePrinter m_palletPrinter;
        /// <summary>
        /// The printer chosen by the most recent PrintAsync call. CreateDiagramControl takes its
        /// DPI from it, and RepeatLast prints on it.
        /// </summary>
        private DevicePrinter m_currentPrinter;

        private bool _isDemoMode;

        private Common.Fonts.IFontsService m_fontsService;

        private bool disposedValue;

        /// <summary>
        /// One diagram control per template, exported at the DPI of the printer that was current
        /// when the control was built; a later change of printer does not rebuild a cached control.
        /// </summary>
        private readonly Dictionary<LabelTemplate2024, DiagramControl> _cachedControls = new();

        private string imgFilePath = string.Empty;

        /// <summary>
        /// The image of the label printed last.
        /// </summary>
        public Bitmap LastLabel { get; private set; }

        public void CacheLabelTemplate(LabelTemplate2024 labelTemplate)
        {
            // Caching the same template again replaces the stored control, which is disposed.
            if (_cachedControls.TryGetValue(labelTemplate, out var cached))
                cached.Dispose();
            _cachedControls[labelTemplate] = CreateDiagramControl(labelTemplate);
        }

        public async Task<string> PrintAsync(LabelTemplate2024 labelTemplate, int labelCount)
        {
            // Portion is checked first, then box, and any other template goes to the pallet
            // printer; a template flagged as both portion and box therefore prints on the portion
            // printer.
            var printer = labelTemplate.IsPortionTemplate ? m_portionPrinter : labelTemplate.IsBoxTemplate ? m_boxPrinter : m_palletPrinter;
            // Failures are reported as a returned message (here: no printer chosen in settings for
            // this label) and success as an empty string, not as exceptions.
            if (printer == null)
                return "Принтер для этикетки «" + labelTemplate.Name + "» не выбран в настройках";
            // Must be set before caching, because CreateDiagramControl reads the export DPI from
            // this field.
            m_currentPrinter = printer;
            if (!_cachedControls.ContainsKey(labelTemplate))
                CacheLabelTemplate(labelTemplate);

            using (var serviceScope = ServiceLocator.ServiceProvider.CreateScope())
            {
                var printerService = serviceScope.ServiceProvider.GetRequiredService<IPrinterServiceManager>();

                using var cancellationTokenSource = new CancellationTokenSource();
                // The label's diagram at the printer's DPI, its formulas evaluated now; kept for
                // RepeatLast and shown by the single mode.
                using var background = _cachedControls[labelTemplate].ExportToImage();
                // Every print overwrites the same file under Utils.SPDDir.
                imgFilePath = Path.Combine(Utils.SPDDir, "last_label.png");
                background.Save(imgFilePath, ImageFormat.Png);
                // A copy is kept because background is disposed when the using block ends.
                LastLabel = new Bitmap(background);

                Result setPrintResult = await printerService.PrintAsync(m_currentPrinter, background, labelCount, cancellationTokenSource.Token);
                if (setPrintResult.IsFailed)
                {
                    // Only the first error's message is returned.
                    return setPrintResult.Errors[0].Message;
                }
            }
            return string.Empty;
        }

        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            // Paints every diagram background white, so exported label images get a white page.
            e.GraphicsCache.Clear(Color.White);
        }

        public async Task RepeatLast()
        {
            // If PrintAsync has not exported a label yet, or the file has since been removed,
            // nothing is printed.
            if (string.IsNullOrEmpty(imgFilePath) || !File.Exists(imgFilePath)) return;

            using var serviceScope = ServiceLocator.ServiceProvider.CreateScope();
            var printerService = serviceScope.ServiceProvider.GetRequiredService<IPrinterServiceManager>();

            using var cancellationTokenSource = new CancellationTokenSource();

            using var background = new Bitmap(imgFilePath);
            // Applies the DPI of the printer used last and sends exactly one copy; the result of
            // the print call is not inspected.
            background.SetResolution(m_currentPrinter.DPI, m_currentPrinter.DPI);
            await printerService.PrintAsync(m_currentPrinter, background, 1, cancellationTokenSource.Token);
        }

        private DiagramControl CreateDiagramControl(LabelTemplate2024 labelTemplate)
        {
            var diagramControl = new DiagramControl();
            diagramControl.CustomDrawBackground += DiagramControl_CustomDrawBackground;
            diagramControl.OptionsView.PageSize = new SizeF(labelTemplate.Width, labelTemplate.Height);
            diagramControl.OptionsView.MeasureUnit = DevExpress.Diagram.Core.MeasureUnits.Millimeters;
            diagramControl.OptionsExport.PrintExportMode = DevExpress.Diagram.Core.PrintExportMode.Content;
            diagramControl.OptionsExport.ExportDPI = m_currentPrinter.DPI;

            // Items are added in ascending ZIndex order; template items that do not implement
            // IZindex, or are not DiagramItems, are left out.
            var items = labelTemplate.Items.OfType<IZindex>().OrderBy(x => x.ZIndex).ToList().OfType<DiagramItem>();

            foreach (var item in items)
            {
                // The formula is changed on the template's own item, so the marker stays on the
                // template object after this control is built.
                if (item is Common.Labels.TextBoxLabel label)
                {
                    // In demo mode a marker is appended to each text box formula, once, so every
                    // printed text carries it.
                    if (_isDemoMode && !label.Formula.EndsWith(" + ' ДЕМО'"))
                        label.Formula += " + ' ДЕМО'";
                }

                diagramControl.Items.Add(item);
            }

            return diagramControl;
        }

        #region

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Cached controls are released only on the managed path, when called from
                    // Dispose().
                    foreach (var label in _cachedControls.Values)
                    {
                        label.Dispose();
                    }

                    _cachedControls.Clear();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки в методе "Dispose(bool disposing)".
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
