// Stand-in for NetOffice's Word range of text.
namespace NetOffice.WordApi
{
    public class Range
    {
        internal Range(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
