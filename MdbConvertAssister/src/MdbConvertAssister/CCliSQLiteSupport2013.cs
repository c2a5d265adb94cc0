using System.Collections;        // ArrayLit
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using Support;

namespace MdbConvertAssister
{
    public partial class CCliSQLiteSupport2013
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CCliSQLiteSupport2013()
        {
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CCliSQLiteSupport2013()
        {
        }

    } //public partial class CCliSQLiteSupport2013
}
