// Stand-in for the language engine's module of code cleanup (an engine, not rebuilt): the language it cleans up (none
// for a module of every language) and its options.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.CodeCleanup
{
  public interface ICodeCleanupModule
  {
    PsiLanguageType LanguageType { get; }

    ICollection<CodeCleanupOptionDescriptor> Descriptors { get; }
  }
}
