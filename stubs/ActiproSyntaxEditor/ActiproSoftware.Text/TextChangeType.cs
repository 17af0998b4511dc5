// Stand-in for the commercial code editor's kind of a change to its document's text (typing, paste, a custom change).
namespace ActiproSoftware.Text
{
  public class TextChangeType
  {
    public TextChangeType(string key)
    {
      Key = key;
    }

    public string Key { get; }
  }
}
