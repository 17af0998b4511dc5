// Stand-in for the structural search engine's error of a pattern whose placeholder is not allowed.
using System;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public class IllegalPlaceholderException : Exception
  {
    public IllegalPlaceholderException(string message) : base(message)
    {
    }
  }
}
