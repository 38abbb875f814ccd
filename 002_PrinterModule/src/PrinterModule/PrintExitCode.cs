namespace PrinterModule
{
    /// <summary>The result of a print, sent in <see cref="PrinterEventArgs"/>.</summary>
    public enum PrintExitCode
    {
        UnknownError,
        Win32Error,
        CheckStatusCommandLanguage
    }
}
