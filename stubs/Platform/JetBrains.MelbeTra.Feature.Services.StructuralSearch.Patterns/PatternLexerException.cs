// Stand-in for the structural search engine's error of a pattern whose text can't be read.
using System;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch.Patterns
{
  public class PatternLexerException : Exception
  {
    public PatternLexerException(string message) : base(message)
    {
    }
  }
}
