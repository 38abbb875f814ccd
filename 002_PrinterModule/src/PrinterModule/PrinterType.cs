namespace PrinterModule
{
    /// <summary>The kind of label printer, which picks the printer class in <see cref="PrinterFactory"/>.</summary>
    public enum PrinterType
    {
        Zebra,
        ZebraLegacy,
        Dymo
    }
}
