// Stand-in for the commercial code editor's tag of a range of text.
namespace ActiproSoftware.Text.Tagging
{
  public interface ITag
  {
  }
}
