// Stand-in for the platform's exception of an object (such as a closed solution) that stays in memory after its end.
using System;

namespace JetBrains.Application.ExceptionReport
{
  public class MemoryLeakException : Exception
  {
    public MemoryLeakException(string message) : base(message)
    {
    }
  }
}
