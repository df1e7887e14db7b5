using UnityEngine;
/// <summary>
/// Ip.
/// 登陆地址
/// </summary>
public enum IP
{
	/// <summary>
	/// Explicit values keep stored or serialized choices stable even if members are reordered.
	/// </summary>
	Local=0,//本地
	Test=1,//测试
	Formal=2,//正式
}
