using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Printing;
using System.ComponentModel;

namespace PrinterModule
{
    /// <summary>Provides support for printing of image documents.</summary>
    /// <remarks>
    /// One instance handles one print at a time: the padded bitmap is held in a field between Print and
    /// the page and end callbacks.
    /// </remarks>
    internal class LabelPrinter : IPrinter
    {        
        /// <summary>
        /// Stamped onto the prepared bitmap, so it prints at pixels divided by 900 inches: a
        /// 900-pixel-wide bitmap comes out one inch wide.
        /// </summary>
        private const int DPI = 900;

        private Bitmap _labelBitmap;
                
        /// <summary>Event emitted when a document is completed processing by the printer driver.</summary>
        public event EventHandler<PrinterEventArgs> PrintCommandIssued;

        // Horizontal
        internal virtual int OffsetX => 40;

        // Vertical
        internal virtual int OffsetY => 40;

        protected PrinterSettings ActiveSettings
        {
            get;
            set;
        }

        /// <summary>Constructs an instance of <see cref="LabelPrinter"/>.</summary>
        /// <param name="printerName">Name of the printer.</param>
        internal LabelPrinter(string printerName)
        {
            this.ActiveSettings = new PrinterSettings()
            {
                PrinterName = printerName
            };
        }

        /// <summary>Raw printing of image through bmp conversion.</summary>
        public void Print(Bitmap labelData)
        {
            // Kept in a field because PrintPage reads it and PrintCompleted disposes it.
            _labelBitmap = PrepareImage(labelData);

            try
            {
                using (var print = new PrintDocument()
                {
                    PrinterSettings = ActiveSettings,
                    PrintController = new StandardPrintController() // avoids the print progress dialog
                })
                {
                    print.PrintPage += PrintPage;
                    // Print() runs synchronously here, so PrintCommandIssued can be raised before
                    // Print returns, once from the queue check.
                    print.EndPrint += PrintCompleted;
                    print.Print();
                }
            }
            catch (InvalidPrinterException ex)
            {
                // The print never started, so PrintCompleted will not dispose the bitmap.
                _labelBitmap.Dispose();
                // No native code is available on this path, so Win32ErrorCode is null.
                PrintCommandIssued?.Invoke(this,
                    new PrinterEventArgs(PrintExitCode.UnknownError, null, ex.Message));                
            }
            catch (Win32Exception ex)
            {
                _labelBitmap.Dispose();
                PrintCommandIssued?.Invoke(this,
                    new PrinterEventArgs(PrintExitCode.Win32Error, ex.NativeErrorCode, ex.Message));
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs ppeArgs)
        {
            Graphics graphics = ppeArgs.Graphics;
            // Drawn at the page graphics origin; the blank left and top strips come from the
            // padding added in PrepareImage.
            graphics.DrawImage(_labelBitmap, new PointF(0, 0));
        }

        private void PrintCompleted(object sender, EventArgs e)
        {
            _labelBitmap.Dispose();
            // Runs after spooling ends, so the queue status reflects this job's submission.
            CheckQueue();
        }

        private void CheckQueue()
        {
            using var printServer = new LocalPrintServer();
            using var printQueue = GetPrintQueue(printServer, ActiveSettings.PrinterName);

            // A null queue means GetPrintQueue has already raised its error event, so no second
            // event is sent.
            if (printQueue == null)
            {
                return;
            }

            var exitCode = PrinterUtility.GetQueueExitCode(printQueue);

            PrintCommandIssued?.Invoke(this,
                    new PrinterEventArgs(exitCode, null, string.Empty));
        }

        private PrintQueue GetPrintQueue(LocalPrintServer server, string printerName)
        {
                try
                {
                    return new PrintQueue(server, printerName, PrintSystemDesiredAccess.UsePrinter);
                }
                catch (PrintQueueException ex)
                {                    
                    // Access denied on the queue is reported as CheckStatusCommandLanguage; any
                    // other queue failure becomes Win32Error without a code.
                    if (ex.Message.Contains(@"requested access is forbidden"))
                    {                        
                        PrintCommandIssued?.Invoke(this,
                            new PrinterEventArgs(PrintExitCode.CheckStatusCommandLanguage, null, string.Empty));
                    }
                    else
                    {
                        PrintCommandIssued?.Invoke(this,
                            new PrinterEventArgs(PrintExitCode.Win32Error, null, string.Empty));
                    }

                    return null;
                }
        }

        private Bitmap PrepareImage(Bitmap bitmap)
        {
            // For a 400x600 source with 40/40 offsets, this gives 440x640 with the source drawn at
            // (40,40).
            var image = new Bitmap(bitmap.Width + OffsetX, bitmap.Height + OffsetY);
            image.SetResolution(DPI, DPI);

            // Draw the given bitmap onto the new bitmap at the specified offset
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Drawn pixel for pixel, whatever the source's resolution.
                graphics.DrawImage(bitmap, OffsetX, OffsetY, bitmap.Width, bitmap.Height);
                graphics.Flush();
            }
            return image;
        }
    }
}
