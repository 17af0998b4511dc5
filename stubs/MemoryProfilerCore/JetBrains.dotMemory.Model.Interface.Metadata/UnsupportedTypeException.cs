// Stand-in for the memory profiler's error of a type of a kind that an operation does not handle.
using System;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public class UnsupportedTypeException : Exception
  {
    public UnsupportedTypeException(IEitherType type) : base("Unsupported type: " + type.FullName)
    {
    }
  }
}
