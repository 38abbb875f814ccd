using System;

namespace PrinterModule
{
    /// <summary>Event arguments for when a printer event occurs.</summary>
    public class PrinterEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs an instance of <see cref="PrinterEventArgs"/>.
        /// </summary>
        /// <param name="exitCode">Current state of print spooler queue.</param>
        /// <param name="win32ErrorCode">Underlying system level error code.</param>
        /// <param name="exceptionMessage">Information about thrown exceptions.</param>
        public PrinterEventArgs(PrintExitCode exitCode,
                                int? win32ErrorCode,
                                string exceptionMessage)
        {
            // Either the queue state or the error category that stopped the print.
            ExitCode = exitCode;
            // Null unless a Win32Exception supplied a native code.
            Win32ErrorCode = win32ErrorCode;
            // Empty on the queue-check and queue-open paths; only caught print exceptions fill it.
            ExceptionMessage = exceptionMessage;
        }

        /// <summary>Gets the current state of print spooler queue.</summary>
        public PrintExitCode ExitCode { get; set; }

        /// <summary>Gets the underlying system level error code.</summary>
        public int? Win32ErrorCode { get; set; }

        /// <summary>Gets details about any thrown exceptions.</summary>
        public string ExceptionMessage { get; set; }

        /// <summary>
        /// Returns a customized string representation of this
        /// instance of <see cref="PrinterEventArgs"/>.
        /// </summary>
        /// <returns>String containing this instance property values.</returns>
        public string ToStringCustom()
        {
            // A null code leaves a trailing colon, e.g. "Access denied:" instead of "Access
            // denied:5".
            return $"{ExceptionMessage}:{Win32ErrorCode}";
        }
    }
}
