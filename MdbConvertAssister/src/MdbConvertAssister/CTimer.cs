namespace MdbConvertAssister
{
	public partial class CTimer
	{
    };
}
