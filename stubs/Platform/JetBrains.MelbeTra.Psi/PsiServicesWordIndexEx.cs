// Stand-in for the language engine's word index of a solution's code model: the stand-ins index no code, so no file holds
// a word.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiServicesWordIndexEx
  {
    private static readonly IWordIndex ourWordIndex = new EmptyWordIndex();

    extension(IPsiServices services)
    {
      public IWordIndex WordIndex => services as IWordIndex ?? ourWordIndex;
    }

    private sealed class EmptyWordIndex : IWordIndex
    {
      public ICollection<IPsiSourceFile> GetFilesContainingWord(string word) => new IPsiSourceFile[0];
    }
  }
}
