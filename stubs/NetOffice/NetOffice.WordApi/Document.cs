// Stand-in for NetOffice's Word document: its text as read when it was opened.
namespace NetOffice.WordApi
{
    public class Document
    {
        internal Document(Range content)
        {
            Content = content;
        }

        public Range Content { get; }

        public void Close()
        {
        }
    }
}
