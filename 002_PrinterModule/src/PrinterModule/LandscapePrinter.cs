/*
 * Prints labels in landscape orientation, reusing the base printing flow but padding the image
 * only on the left.
 */
namespace PrinterModule
{
    internal class LandscapePrinter : LabelPrinter
    {
        internal LandscapePrinter(string printerName)
            : base(printerName)
                {
                    ActiveSettings.DefaultPageSettings.Landscape = true;
                }

        // Horizontal
        internal override int OffsetX
        {
            get
            {
                return 40;
            }
        }

        // Vertical
        internal override int OffsetY
        {
            get
            {
                // Zero means PrepareImage adds no top margin: a 300x200 label becomes a 340x200
                // canvas.
                return 0;
            }
        }               
    }
}
