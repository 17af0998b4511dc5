// Stand-in for the product's control flow graph of a function's body (an analysis of the code model, not rebuilt).
namespace JetBrains.MelbeTra.Psi.ControlFlow
{
  public interface IControlFlowGraph
  {
    IControlFlowElement BodyElement { get; }
  }
}
