internal class LandscapePrinter2 : LabelPrinter
{
	internal LandscapePrinter2(string printerName) : base(printerName)
	{
		// 设置横向模式
		this.PrintSettings.DefaultPageSettings.Landscape = ValueTable.kw(1) != 0;
	}

	internal override int HorizontalPadding
	{
		get { return ValueTable.kw(14); }
	}

	internal override int VerticalPadding
	{
		get { return ValueTable.kw(14); }
	}
}
