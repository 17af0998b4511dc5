/*
 * An ApplicationException subclass with the standard message, inner-exception and serialization
 * constructors, each passing its arguments unchanged to the base.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.TestFramework.Utils
{
  public class NoTestDataException : ApplicationException
  {

    public NoTestDataException(string message) : base(message) {}

    public NoTestDataException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// The runtime uses this constructor when deserializing the exception.
    /// </summary>
    protected NoTestDataException([NotNull] System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
  }
}
