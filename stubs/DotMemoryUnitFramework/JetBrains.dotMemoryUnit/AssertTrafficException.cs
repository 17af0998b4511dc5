// Stand-in for the memory unit-testing framework's exception of a traffic check that cannot be made: the test fails
// with it.
using System;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit
{
  [Serializable]
  public class AssertTrafficException : Exception
  {
    public AssertTrafficException(string message) : base(message)
    {
    }

    protected AssertTrafficException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
