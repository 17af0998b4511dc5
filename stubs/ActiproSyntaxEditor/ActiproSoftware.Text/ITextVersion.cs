// Stand-in for the commercial code editor's version of a document's text: its number, one more for each change.
namespace ActiproSoftware.Text
{
  public interface ITextVersion
  {
    int Number { get; }
  }
}
