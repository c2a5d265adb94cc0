using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Support;

namespace MdbConvertAssister
{
    public partial class CCommon_X
    {
    };
}
