// Stand-in for the refactoring engine's node of a fix of a problem (the engine is not rebuilt): the fix's text.
namespace JetBrains.MelbeTra.Refactorings.Common
{
  public class FixNode
  {
    public FixNode(string text)
    {
      Text = text;
    }

    public string Text { get; }
  }
}
