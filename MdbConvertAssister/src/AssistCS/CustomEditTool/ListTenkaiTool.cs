using CustomEdit;


namespace CustomEdit
{
	/// <summary>
	/// 一覧表Class の概要の説明です。
	/// </summary>
	public partial class CListTenkai
	{
    };
}
