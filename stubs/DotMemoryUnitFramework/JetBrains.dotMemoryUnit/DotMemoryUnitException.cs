// Stand-in for the memory unit-testing framework's exception that carries a server error to the test.
using System;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit
{
  [Serializable]
  public class DotMemoryUnitException : Exception
  {
    public DotMemoryUnitException(string message) : base(message)
    {
    }

    public DotMemoryUnitException(Exception innerException) : base(innerException.Message, innerException)
    {
    }

    protected DotMemoryUnitException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
