using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Printing;
using PrinterModule;

/// <summary>
/// One instance handles one print at a time: the padded bitmap is held in a field between Print and
/// the page and end callbacks.
/// </summary>
internal class LabelPrinter : IPrinter
{
	private const int DPI = 900;

	private Bitmap _labelBitmap;

	private readonly int horizontalPadding;

	private readonly int verticalPadding;

	private PrinterSettings printSettings;

	public event EventHandler<PrinterEventArgs> PrintCommandIssued;

	internal virtual int HorizontalPadding => horizontalPadding;

	internal virtual int VerticalPadding => verticalPadding;

	protected PrinterSettings PrintSettings
	{
		get
		{
			return printSettings;
		}
		set
		{
			printSettings = value;
		}
	}

	internal LabelPrinter(string printerName)
	{
		horizontalPadding = ValueTable.kw(1);
		verticalPadding = ValueTable.kw(1);
		PrintSettings = new PrinterSettings
		{
			PrinterName = printerName
		};
	}

	public void Print(Bitmap labelData)
	{
		// Must be set before Print(): OnPrintPage draws this bitmap and OnEndPrint disposes it.
		_labelBitmap = CreatePaddedBitmap(labelData);
		try
		{
			using (PrintDocument printDocument = new PrintDocument())
			{
				printDocument.PrinterSettings = PrintSettings;
				// StandardPrintController spools without showing a progress dialog.
				printDocument.PrintController = new StandardPrintController();
				printDocument.PrintPage += OnPrintPage;
				printDocument.EndPrint += OnEndPrint;
				printDocument.Print();
			}
		}
		catch (InvalidPrinterException ex)
		{
			// The handler is copied to a local so an unsubscribe between the check and the call
			// cannot leave it null.
			EventHandler<PrinterEventArgs> eventHandler = PrintCommandIssued;
			if (eventHandler != null)
			{
				eventHandler(this, new PrinterEventArgs((PrintExitCode)ValueTable.kw(3), default(int?), ex.Message));
			}
		}
		catch (Win32Exception ex2)
		{
			EventHandler<PrinterEventArgs> eventHandler2 = PrintCommandIssued;
			if (eventHandler2 != null)
			{
				eventHandler2(this, new PrinterEventArgs((PrintExitCode)ValueTable.kw(0), ex2.NativeErrorCode, ex2.Message));
			}
		}
	}

	private void OnPrintPage(object sender, PrintPageEventArgs ppeArgs)
	{
		Graphics graphics = ppeArgs.Graphics;
		graphics.DrawImage(_labelBitmap, new PointF(ValueTable.qo(0), ValueTable.qo(0)));
	}

	private void OnEndPrint(object sender, EventArgs e)
	{
		_labelBitmap.Dispose();
		// Runs after spooling ends, so the queue status reflects this job's submission.
		ReportPrintStatus();
	}

	private void ReportPrintStatus()
	{
		LocalPrintServer server = new LocalPrintServer();
		PrintQueue printQueue = OpenPrintQueue(server, PrintSettings.PrinterName);
		// OpenPrintQueue has already raised the event on failure, so returning avoids a second
		// report.
		if (printQueue == null)
		{
			return;
		}
		PrintExitCode exitCode = PrinterUtility.GetPrintExitCode(printQueue);
		EventHandler<PrinterEventArgs> eventHandler = PrintCommandIssued;
		if (eventHandler != null)
		{
			eventHandler(this, new PrinterEventArgs(exitCode, default(int?), string.Empty));
		}
	}

	private PrintQueue OpenPrintQueue(LocalPrintServer server, string printerName)
	{
		try
		{
			return new PrintQueue(server, printerName, (PrintSystemDesiredAccess)ValueTable.kw(4));
		}
		catch (PrintQueueException ex)
		{
			// The exception text decides between two different exit codes.
			if (!ex.Message.Contains(StringResources.GetString(26711)))
			{
				EventHandler<PrinterEventArgs> eventHandler = PrintCommandIssued;
				if (eventHandler != null)
				{
					eventHandler(this, new PrinterEventArgs((PrintExitCode)ValueTable.kw(0), default(int?), string.Empty));
				}
				return null;
			}
			EventHandler<PrinterEventArgs> eventHandler2 = PrintCommandIssued;
			if (eventHandler2 != null)
			{
				eventHandler2(this, new PrinterEventArgs((PrintExitCode)ValueTable.kw(5), default(int?), string.Empty));
			}
			return null;
		}
	}

	private Bitmap CreatePaddedBitmap(Bitmap bitmap)
	{
		// Padding goes on the left and top only, e.g. 400x200 with pads 10 and 10 gives 410x210
		// with the image at (10,10).
		Bitmap result = new Bitmap(bitmap.Width + HorizontalPadding, bitmap.Height + VerticalPadding);
		result.SetResolution(ValueTable.qo(1), ValueTable.qo(1));
		using (Graphics graphics = Graphics.FromImage(result))
		{
			graphics.SmoothingMode = (SmoothingMode)ValueTable.kw(6);
			graphics.InterpolationMode = (InterpolationMode)ValueTable.kw(7);
			graphics.PixelOffsetMode = (PixelOffsetMode)ValueTable.kw(8);
			graphics.TextRenderingHint = (TextRenderingHint)ValueTable.kw(9);
			graphics.DrawImage(bitmap, HorizontalPadding, VerticalPadding);
			graphics.Flush();
		}
		return result;
	}
}
