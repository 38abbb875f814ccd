/// <summary>
/// Pads and orientation come from the value table instead of the base defaults.
/// </summary>
internal class LandscapePrinter : LabelPrinter
{
	internal LandscapePrinter(string printerName)
		: base(printerName)
	{
		// The base constructor has already created PrintSettings, so this only changes its
		// orientation.
		PrintSettings.DefaultPageSettings.Landscape = ValueTable.kw(0) != 0;
	}

	internal override int HorizontalPadding
	{
		get
		{
			return ValueTable.kw(1);
		}
	}

	internal override int VerticalPadding
	{
		get
		{
			return ValueTable.kw(2);
		}
	}
}
