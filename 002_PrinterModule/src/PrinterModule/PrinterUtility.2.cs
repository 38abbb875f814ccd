using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Printing;

namespace PrinterModule
{
    public static class PrinterUtility
    {
        private const string DYMO_PRINTER_TYPE = "DYMO LabelWriter 450";
        private const string DYMO_TURBO_PRINTER_TYPE = "DYMO LabelWriter 450 Turbo";
        private const string ZEBRA_PRINTER_TYPE = "ZDesigner GX430t";
        public const string NO_DEFAULT_PRINTER = "Default printer is not set.";

        public static bool PrinterIsConnected(string printerName)
        {
            string name = default;
            bool printerFlag = default;
            using (var query = new ManagementObjectSearcher(ResourceStringDecoder.GetString(27855)))
            {
                foreach (var printer in query.Get())
                {
                    name = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27891));
                    printerFlag = (bool)printer.GetPropertyValue(ResourceStringDecoder.GetString(27886));
                    // Names are compared with the case-sensitive ordinal string operator, so a
                    // name differing only in case never matches.
                    if (name != printerName)
                    {
                        continue;
                    }
                    // The first matching entry whose flag is false ends the search; a name never
                    // found falls through to the same result as a matching entry whose flag is
                    // true.
                    if (!printerFlag)
                    {
                        return PrinterConfig.GetNumber(0) != 0;
                    }
                }
            }
            return PrinterConfig.GetNumber(1) != 0;
        }

        /// <summary>
        /// Builds a new list on each call, so callers get a snapshot and can change it freely.
        /// </summary>
        public static List<string> AllInstalledPrinters() => PrinterSettings.InstalledPrinters.Cast<String>().ToList();

        public static String DefaultPrinterName()
        {
            // A new PrinterSettings starts out on the system default printer.
            var s = new PrinterSettings();
            return s.PrinterName;
        }

        public static PrinterType GetPrinterType(string printerName)
        {
            string name = default, driverName = default;
            using (var query = new ManagementObjectSearcher(ResourceStringDecoder.GetString(27874)))
            {
                foreach (var printer in query.Get())
                {
                    name = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27910));
                    driverName = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27905));
                    if (name != printerName)
                    {
                        continue;
                    }
                    // The first entry with a matching name decides the type; an unlisted driver
                    // and an unknown name both get the same fallback value.
                    if (driverName == ResourceStringDecoder.GetString(27958))
                    {
                        return (PrinterType)PrinterConfig.GetNumber(0);
                    }
                    if (driverName == ResourceStringDecoder.GetString(27941) || driverName == ResourceStringDecoder.GetString(27984))
                    {
                        return (PrinterType)PrinterConfig.GetNumber(1);
                    }
                    return (PrinterType)PrinterConfig.GetNumber(8);
                }
            }
            return (PrinterType)PrinterConfig.GetNumber(8);
        }

        internal static PrintExitCode GetQueueExitCode(PrintQueue pq)
        {
            PrintExitCode code = (PrintExitCode)PrinterConfig.GetNumber(0);
            // Each check is an exact equality against the whole QueueStatus flags value, so a
            // status with several flags set matches none and keeps the starting code.
            if ((int)pq.QueueStatus == PrinterConfig.GetNumber(10))
            {
                code = (PrintExitCode)PrinterConfig.GetNumber(11);
            }
            if ((int)pq.QueueStatus == PrinterConfig.GetNumber(12))
            {
                code = (PrintExitCode)PrinterConfig.GetNumber(7);
            }
            if ((int)pq.QueueStatus == PrinterConfig.GetNumber(13))
            {
                code = (PrintExitCode)PrinterConfig.GetNumber(13);
            }
            if ((int)pq.QueueStatus == 0)
            {
                code = (PrintExitCode)PrinterConfig.GetNumber(1);
            }
            return code;
        }
    }

    public class PrinterInformation
    {
        /// <summary>
        /// Values are set only here; the private setters keep them read-only after construction.
        /// </summary>
        internal PrinterInformation(string name, PrinterType type, bool connected)
        {
            Name = name;
            Type = type;
            Connected = connected;
        }

        public string Name { get; private set; }

        public PrinterType Type { get; private set; }

        public bool Connected { get; private set; }
    }
}
