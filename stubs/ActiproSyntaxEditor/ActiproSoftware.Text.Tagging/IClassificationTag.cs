// Stand-in for the commercial code editor's tag that classifies a range of text (the editor draws it in its style).
namespace ActiproSoftware.Text.Tagging
{
  public interface IClassificationTag : ITag
  {
  }
}
