// Stand-in for the predictive debugger's frames of the calls that a prediction walks into, which it can go back to.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger
{
  public class PredictiveStackFrames
  {
    private readonly Stack<Frame> myFrames = new Stack<Frame>();

    /// <summary>A call that a prediction walks, with its walker.</summary>
    public sealed class Frame
    {
      public Frame(ControlFlowWalker walker) => Walker = walker;

      public ControlFlowWalker Walker { get; }
    }

    public void Push(Frame frame) => myFrames.Push(frame);

    /// <summary>Drops the frames above the one given.</summary>
    public void Restore(Frame frame)
    {
      while (myFrames.Count > 0 && myFrames.Peek() != frame)
        myFrames.Pop();
    }
  }
}
