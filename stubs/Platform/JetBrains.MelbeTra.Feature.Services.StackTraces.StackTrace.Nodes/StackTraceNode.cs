// Stand-in for the stack trace explorer's node of a parsed stack trace: the text it stands for.
namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes
{
  public class StackTraceNode
  {
    public StackTraceNode(string text)
    {
      Text = text;
    }

    public string Text { get; }
  }
}
