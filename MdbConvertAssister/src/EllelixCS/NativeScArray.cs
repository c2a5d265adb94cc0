using System.Collections.Generic;// Listクラス配列に使用します。
using System.Collections;// ArrayLit
using System.Windows.Forms;

namespace Support
{
	/// <summary>
	/// NativeScArray の概要の説明です。
	/// </summary>
	public partial class NativeScArray
	{
	};


}
