// Stand-in for NetOffice's Word application.
namespace NetOffice.WordApi
{
    public class Application
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();

        public void Quit()
        {
        }
    }
}
