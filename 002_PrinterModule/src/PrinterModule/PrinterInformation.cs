namespace PrinterModule
{
	/// <summary>
	/// 打印机信息类，用于获取和存储打印机的基本信息。
	/// </summary>
	/// <remarks>
	/// 包含打印机名称、类型和连接状态属性。
	/// </remarks>

	public class PrinterInformation
	{
		/// <summary>
		/// 打印机的名称
		/// </summary>
		/// <remarks>
		/// 用于标识打印机的唯一名称
		/// </remarks>
		public string Name { get; private set; }

		/// <summary>
		/// 打印机的类型
		/// </summary>
		/// <remarks>
		/// 表示打印机的具体型号或类型
		/// </remarks>
		public PrinterType Type { get; private set; }

		/// <summary>
		/// 打印机的连接状态
		/// </summary>
		/// <remarks>
		/// true表示打印机在线且可用，false表示打印机离线或不可用
		/// </remarks>
		public bool Connected { get; private set; }

		/// <summary>
		/// 创建新的打印机信息实例
		/// </summary>
		/// <param name="name">打印机名称</param>
		/// <param name="type">打印机类型</param>
		/// <param name="connected">是否连接</param>
		/// <remarks>
		/// Values are set only here; the private setters keep them read-only after construction.
		/// </remarks>
		internal PrinterInformation(string name, PrinterType type, bool connected)
		{
			// 赋值打印机名称
			Name = name;
			// 赋值打印机类型
			Type = type;
			// 赋值打印机是否连接
			Connected = connected;
		}
	}

}
