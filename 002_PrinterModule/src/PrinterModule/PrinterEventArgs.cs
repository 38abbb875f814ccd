using System;

namespace PrinterModule
{
	public class PrinterEventArgs : EventArgs
	{
		public PrintExitCode ExitCode { get; set; }

		/// <summary>
		/// Set only for Win32 failures; null otherwise.
		/// </summary>
		public int? Win32ErrorCode { get; set; }

		public string ExceptionMessage { get; set; }

		public PrinterEventArgs(PrintExitCode exitCode, int? win32ErrorCode, string exceptionMessage)
		{
			ExitCode = exitCode;
			Win32ErrorCode = win32ErrorCode;
			ExceptionMessage = exceptionMessage;
		}

		public string ToStringCustom()
		{
			// A null code formats as empty text.
			return string.Format(StringResources.GetString(26739), ExceptionMessage, Win32ErrorCode);
		}
	}
}
