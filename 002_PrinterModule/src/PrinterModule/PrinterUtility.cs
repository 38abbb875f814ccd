/*
 * Answers printer questions for callers in two ways. Two methods run a WMI query through
 * ManagementObjectSearcher, read two properties from each returned object and compare the first
 * with the requested printer name; the other methods read System.Drawing.Printing settings or a
 * System.Printing queue. Query text and property names come from ResourceStringDecoder.GetString,
 * and each returned flag, type or exit code is built from PrinterConfig.GetNumber. The methods
 * share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Printing;

namespace PrinterModule
{
    /// <summary>
    /// 提供与打印机相关的实用方法的静态类
    /// </summary>
    /// <remarks>
    /// 该类包含用于检查打印机连接状态和获取已安装打印机列表的静态方法
    /// </remarks>
    public static class PrinterUtility
    {
        /// <summary>
        /// DYMO LabelWriter 450 打印机的名称类型
        /// </summary>
        /// <remarks>
        /// 用于标识DYMO LabelWriter 450打印机的字符串常量
        /// </remarks>
        private const string DYMO_PRINTER_TYPE = "DYMO LabelWriter 450";

        /// <summary>
        /// DYMO LabelWriter 450 Turbo 打印机的名称类型
        /// </summary>
        /// <remarks>
        /// 用于标识DYMO LabelWriter 450 Turbo打印机的字符串常量
        /// </remarks>
        private const string DYMO_TURBO_PRINTER_TYPE = "DYMO LabelWriter 450 Turbo";

        /// <summary>
        /// Zebra ZDesigner GX430t 打印机的名称类型
        /// </summary>
        /// <remarks>
        /// 用于标识Zebra ZDesigner GX430t打印机的字符串常量
        /// </remarks>
        private const string ZEBRA_PRINTER_TYPE = "ZDesigner GX430t";

        /// <summary>
        /// 表示默认打印机未设置的常量
        /// </summary>
        /// <remarks>
        /// 当系统中没有默认打印机或无法获取默认打印机信息时使用此常量
        /// </remarks>
        public const string NO_DEFAULT_PRINTER = "Default printer is not set.";

        /// <summary>
        /// 判断打印机是否在线
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>打印机的连接状态</returns>
        public static bool PrinterIsConnected(string printerName)
        {
            string name = default;
            bool printerFlag = default;
            // The using block disposes the searcher even when the method returns from inside the
            // loop.
            using (var query = new ManagementObjectSearcher(ResourceStringDecoder.GetString(27855)))
            {
                foreach (var printer in query.Get())
                {
                    // The casts expect a string or null for the name property and a boolean for
                    // the flag property; a null flag value makes the bool cast throw.
                    name = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27891));
                    printerFlag = (bool)printer.GetPropertyValue(ResourceStringDecoder.GetString(27886));
                    if (name != printerName)
                    {
                        continue;
                    }
                    // A matching printer exits early only when its flag is false. A match whose
                    // flag is true keeps the scan going, so a later object with the same name and
                    // a false flag still decides the result.
                    if (!printerFlag)
                    {
                        return PrinterConfig.GetNumber(0) != 0;
                    }
                }
            }
            // Reached when no object matches the name, or when every match had its flag set; both
            // cases give the same result.
            return PrinterConfig.GetNumber(1) != 0;
        }

        /// <summary>
        /// Enumerates the installed printer names as strings and returns them in a new list.
        /// </summary>
        public static List<string> AllInstalledPrinters() => PrinterSettings.InstalledPrinters.Cast<string>().ToList();

        /// <summary>
        /// 返回默认打印机
        /// </summary>
        /// <returns>默认打印机的名称</returns>
        public static string DefaultPrinterName()
        {
            // A new PrinterSettings starts on the system default printer, so its PrinterName is
            // the default printer's name.
            return new PrinterSettings().PrinterName;
        }

        /// <summary>
        /// 根据打印机名称判断打印机型号
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>打印机型号枚举值</returns>
        public static PrinterType GetPrinterType(string printerName)
        {
            string name = default, driverName = default;
            using (var query = new ManagementObjectSearcher(ResourceStringDecoder.GetString(27874)))
            {
                // Returns on the first object whose name matches. A matching driver that equals
                // none of the compared strings gets the fallback type from GetNumber(8).
                foreach (var printer in query.Get())
                {
                    name = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27910));
                    driverName = (string)printer.GetPropertyValue(ResourceStringDecoder.GetString(27905));
                    if (name != printerName)
                    {
                        continue;
                    }
                    // Driver strings are compared by exact, case-sensitive equality.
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
            // The same fallback type is returned when no queried object carries the requested
            // name.
            return (PrinterType)PrinterConfig.GetNumber(8);
        }

        /// <summary>
        /// 获取打印任务的退出代码
        /// </summary>
        /// <param name="pq">打印队列对象</param>
        /// <returns>打印任务的退出代码</returns>
        internal static PrintExitCode GetQueueExitCode(PrintQueue pq)
        {
            // The starting code is kept when the queue status matches none of the checks below.
            PrintExitCode code = (PrintExitCode)PrinterConfig.GetNumber(0);
            // These are separate ifs rather than else-if, so a later match overwrites an earlier
            // one. QueueStatus is a flags value, so each equality test matches only that exact
            // combination of flags.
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
            // None means no status flag is set; it is tested last, so it overrides any earlier
            // check.
            if (pq.QueueStatus == PrintQueueStatus.None)
            {
                code = (PrintExitCode)PrinterConfig.GetNumber(1);
            }
            return code;
        }
    }
}
