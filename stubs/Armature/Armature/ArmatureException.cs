// Replacement for the Armature library's error of a type that cannot be built.
using System;

namespace Armature
{
  public class ArmatureException : Exception
  {
    public ArmatureException(string message) : base(message)
    {
    }
  }
}
