// Stand-in for the memory profiler's rendered text.
namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public sealed class RenderedText
  {
    public RenderedText(string text)
    {
      Text = text;
    }

    public string Text { get; }
  }
}
