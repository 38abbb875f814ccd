using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Printing;
using System.Text;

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
			// 打印机是否离线
			bool workOffline;
			// 打印机名称
			string name;
			// 创建对象
			using (ManagementObjectSearcher printers = new ManagementObjectSearcher(StringResources.GetString(26656)))
			{
				foreach (ManagementBaseObject printer in printers.Get())
				{
					name = (string)printer.GetPropertyValue(StringResources.GetString(26828)); // 打印机名称
					workOffline = (bool)printer.GetPropertyValue(StringResources.GetString(26817)); // 是否离线
					if ((name == (printerName)) && (!workOffline))
						return ValueTable.kw(0) != 0;
				}
			}
			return ValueTable.kw(1) != 0;
		}

		/// <summary>
		/// 调用 PrinterSettings 返回所有安装的打印机列表
		/// </summary>
		/// <returns>包含所有安装打印机名称的列表</returns>
		public static List<string> AllInstalledPrinters()
		{
			return PrinterSettings.InstalledPrinters.Cast<string>().ToList();
		}

		/// <summary>
		/// 返回默认打印机
		/// </summary>
		/// <returns>默认打印机的名称</returns>
		public static string DefaultPrinterName()
		{
			PrinterSettings printSettings = new PrinterSettings();
			return printSettings.PrinterName;
		}

		/// <summary>
		/// 根据打印机名称判断打印机型号
		/// </summary>
		/// <param name="printerName">打印机名称</param>
		/// <returns>打印机型号枚举值</returns>
		public static PrinterType GetPrinterType(string printerName)
		{
			// 打印机名称
			string name;
			// 驱动类型
			string type;
			// 创建对象  
			using (ManagementObjectSearcher printers = new ManagementObjectSearcher(StringResources.GetString(26877)))
			{
				foreach (ManagementBaseObject printer in printers.Get())
				{
					name = (string)printer.GetPropertyValue(StringResources.GetString(26777)); // 打印机名称
					type = (string)printer.GetPropertyValue(StringResources.GetString(26770)); // 驱动类型
					if (name == (printerName)) // 如果打印机名称匹配
					{
						if (type == StringResources.GetString(26761))
						{
							return (PrinterType)ValueTable.kw(0);
						}
						else if (type == StringResources.GetString(26814)) 
						{
							return (PrinterType)ValueTable.kw(1);
						}
						else if (type == StringResources.GetString(26787)) 
						{
							return (PrinterType)ValueTable.kw(1);
						}
						else
						{
							return (PrinterType)ValueTable.kw(8);
						}
					}
				}
			}
			return (PrinterType)ValueTable.kw(8);
		}

		/// <summary>
		/// 获取打印任务的退出代码
		/// </summary>
		/// <param name="pq">打印队列对象</param>
		/// <returns>打印任务的退出代码</returns>
		internal static PrintExitCode GetPrintExitCode(PrintQueue pq)
		{
			var result = (PrintExitCode)ValueTable.kw(0);

			// 检查打印队列状态
			if ((int)pq.QueueStatus == ValueTable.kw(10))
			{
				result = (PrintExitCode)ValueTable.kw(11);
			}
			if ((int)pq.QueueStatus == ValueTable.kw(12))
			{
				result = (PrintExitCode)ValueTable.kw(7);
			}
			if ((int)pq.QueueStatus == ValueTable.kw(13))
			{
				result = (PrintExitCode)ValueTable.kw(13);
			}

			// 检查打印队列状态
			if (pq.QueueStatus == PrintQueueStatus.None)
			{
				// 如果打印队列状态为 None，则更改退出代码
				result = (PrintExitCode)ValueTable.kw(1);
			}

			return result;
		}
	}
}
