// Stand-in for the profilers' control of a long operation: its progress in steps, split into sub-operations.
using System;

namespace JetBrains.Common.Util
{
  public interface IExecutionController
  {
    /// <summary>Starts counting the given number of steps; the operation ends when the result is disposed.</summary>
    IDisposable StartProgress(int steps, string name = null);

    /// <summary>A part of the operation that takes the given number of its steps.</summary>
    IExecutionController CreateSubOperation(int steps);
  }
}
