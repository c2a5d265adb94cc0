// Stand-in for the BeWeb sign-in and licence service (BeWeb.ConnectClass), which can't be had here.
// It always refuses: not connected, no limited date, and Logoff does nothing.
namespace BeWeb
{
    public class ConnectClass
    {
        public bool CheckConnect()
        {
            return false;
        }

        // 0 が成功。代替は常に拒否し、日付は変更しない
        public int GetLimitedDate(ref int nYear, ref int nMonth, ref int nDay)
        {
            return 1;
        }

        public void Logoff()
        {
        }
    }
}
