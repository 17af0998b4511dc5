// Stand-in for the commercial code editor's options of a change to its document's text: whether the selection stays
// where it is.
namespace ActiproSoftware.Text
{
  public class TextChangeOptions
  {
    public bool RetainSelection { get; set; }
  }
}
