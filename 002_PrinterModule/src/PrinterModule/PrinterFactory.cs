/*
 * Picks the concrete IPrinter for a printer type and passes the printer name to its constructor.
 */
namespace PrinterModule
{
    public static class PrinterFactory
    {
        /// <summary>
        /// Zebra gives LandscapePrinter and ZebraLegacy gives AlternatePrinter; any other value,
        /// even an undefined cast, falls to LabelPrinter.
        /// </summary>
        public static IPrinter CreatePrinter(string printerName, PrinterType printerType)
            => printerType switch
            {
                PrinterType.Zebra => new LandscapePrinter(printerName),
                PrinterType.ZebraLegacy => new AlternatePrinter(printerName),
                _ => new LabelPrinter(printerName)
            };
    }
}
