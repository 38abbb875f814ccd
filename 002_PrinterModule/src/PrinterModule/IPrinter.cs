using System;
using System.Drawing;

namespace PrinterModule
{
    /// <summary>A label printer, as made by <see cref="PrinterFactory"/>.</summary>
    public interface IPrinter
    {
        /// <summary>Raised with the exit code when a print ends or fails.</summary>
        event EventHandler<PrinterEventArgs> PrintCommandIssued;

        /// <summary>Prints the label bitmap.</summary>
        void Print(Bitmap labelData);
    }
}
