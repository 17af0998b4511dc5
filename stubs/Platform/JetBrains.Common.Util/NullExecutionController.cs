// Stand-in for the profilers' execution control that shows no progress and never cancels.
using System;

namespace JetBrains.Common.Util
{
  public sealed class NullExecutionController : IExecutionController
  {
    public static readonly NullExecutionController Instance = new NullExecutionController();

    public IDisposable StartProgress(int steps, string name = null) => new Done();

    public IExecutionController CreateSubOperation(int steps) => this;

    private sealed class Done : IDisposable
    {
      public void Dispose()
      {
      }
    }
  }
}
