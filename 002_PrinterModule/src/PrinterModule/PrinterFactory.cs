namespace PrinterModule
{
	public static class PrinterFactory
	{
		public static IPrinter CreatePrinter(string printerName, PrinterType printerType)
		{
			// The default enum value and the kw(0) value pick the landscape variants; anything
			// else gets the base printer.
			if (printerType == default(PrinterType))
			{
				return new LandscapePrinter(printerName);
			}
			if ((int)printerType == ValueTable.kw(0))
			{
				return new LandscapePrinter2(printerName);
			}
			return new LabelPrinter(printerName);
		}
	}
}
