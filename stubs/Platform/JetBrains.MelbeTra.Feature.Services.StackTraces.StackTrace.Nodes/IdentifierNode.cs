// Stand-in for the stack trace explorer's node of an identifier (a qualified name of a member) and what it resolves to.
namespace JetBrains.MelbeTra.Feature.Services.StackTraces.StackTrace.Nodes
{
  public class IdentifierNode : StackTraceNode
  {
    public IdentifierNode(string text, IdentifierResolveState resolveState) : base(text)
    {
      ResolveState = resolveState;
    }

    public IdentifierResolveState ResolveState { get; }
  }
}
