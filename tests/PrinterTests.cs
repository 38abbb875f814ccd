using System;
using System.Collections.Generic;
using System.Drawing;
using PrinterModule;
using Xunit;

namespace Tests
{
    public class PrinterTests
    {
        // Under Mono with CUPS and no queue, naming a printer that does not exist throws a
        // NullReferenceException inside Mono's PrinterSettings; the empty name (what
        // DefaultPrinterName gives when no default printer is set) names no printer and builds.
        private const string NoPrinter = "";

        [Fact]
        public void FactoryPicksThePrinterClassByType()
        {
            Assert.IsType<LandscapePrinter>(PrinterFactory.CreatePrinter(NoPrinter, PrinterType.Zebra));
            Assert.IsType<LabelPrinter>(PrinterFactory.CreatePrinter(NoPrinter, PrinterType.Dymo));
            // AlternatePrinter reads its landscape flag from the hidden value table.
            Assert.Throws<NotSupportedException>(() => PrinterFactory.CreatePrinter(NoPrinter, PrinterType.ZebraLegacy));
        }

        [Fact]
        public void PrintingToNoPrinterRaisesUnknownError()
        {
            var printer = PrinterFactory.CreatePrinter(NoPrinter, PrinterType.Dymo);
            var raised = new List<PrinterEventArgs>();
            printer.PrintCommandIssued += (sender, e) => raised.Add(e);
            using (var label = new Bitmap(400, 600))
            {
                printer.Print(label);
            }
            var args = Assert.Single(raised);
            Assert.Equal(PrintExitCode.UnknownError, args.ExitCode);
            Assert.Null(args.Win32ErrorCode);
            Assert.NotEmpty(args.ExceptionMessage);
        }
    }
}
