// Stand-in for NetOffice's Word document.
namespace NetOffice.WordApi
{
    public class Document
    {
        public Range Content { get; }

        public void Close()
        {
        }
    }
}
