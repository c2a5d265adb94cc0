namespace MdbConvertAssister
{
	public partial class CCalender
	{
	};
}
