/// <summary>
/// 名称类，用于保存一个名称
/// </summary>
/// <remarks>
/// 该类提供了名称的获取和设置功能
/// </remarks>
internal class NameHolder
{
	/// <summary>
	/// 名称
	/// </summary>
	/// <remarks>
	/// 用于存储名称标识符
	/// </remarks>
	private string name;

	/// <summary>
	/// 获取或设置名称
	/// </summary>
	/// <remarks>
	/// 用于获取或设置当前的名称标识符
	/// </remarks>
	public string Name { get => name; set => name = value; }

	/// <summary>
	/// 初始化NameHolder类的新实例
	/// </summary>
	/// <param name="name">名称</param>
	/// <remarks>
	/// 该构造函数接受一个名称参数，并将其赋值给类的Name属性
	/// </remarks>
	public NameHolder(string name)
	{
		this.name = name;
	}
}
