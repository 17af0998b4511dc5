// Stand-in for NetOffice's Excel application.
namespace NetOffice.ExcelApi
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }
}
