// Stand-in for the language engine's categories of a source file's trees: the primary one, the dominant, those of
// languages injected into it, auxiliary ones, or all.
using System;

namespace JetBrains.MelbeTra.Psi
{
  [Flags]
  public enum PsiLanguageCategories
  {
    Primary = 1,
    Dominant = 2,
    Injected = 4,
    Auxiliary = 8,
    All = Primary | Dominant | Injected | Auxiliary
  }
}
