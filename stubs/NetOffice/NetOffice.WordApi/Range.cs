// Stand-in for NetOffice's Word range of text.
namespace NetOffice.WordApi
{
    public class Range
    {
        public string Text { get; }
    }
}
