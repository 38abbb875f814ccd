/*
 * Subclasses LabelPrinter, taking its page orientation and print offsets from ValueTable numbers
 * instead of constants.
 */
namespace PrinterModule
{
    internal class AlternatePrinter : LabelPrinter
    {
        internal AlternatePrinter(string printerName) : base(printerName)
        {
            // 设置横向模式
            ActiveSettings.DefaultPageSettings.Landscape = ValueTable.kw(1) != 0;
        }

        internal override int OffsetX
        {
            get { return ValueTable.kw(14); }
        }

        /// <summary>
        /// Reads the same id as OffsetX, so the two offsets are always equal.
        /// </summary>
        internal override int OffsetY
        {
            get { return ValueTable.kw(14); }
        }
    }
}
