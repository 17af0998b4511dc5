// Stand-in for the predictive debugger's saved reference from a predicted object to a value.
namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator
{
  public class SavedEdge
  {
  }
}
