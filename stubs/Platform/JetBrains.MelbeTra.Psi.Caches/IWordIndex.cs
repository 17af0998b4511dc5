// Stand-in for the language engine's index of the words of the solution's files (an index, not rebuilt).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public interface IWordIndex
  {
    /// <summary>The files whose text holds the word.</summary>
    ICollection<IPsiSourceFile> GetFilesContainingWord(string word);
  }
}
