using CustomEdit;

namespace CustomEdit
{
    /// <summary>
    /// 帳票Class の概要の説明です。
    /// </summary>
    public partial class CFormat
    {
    };
}
