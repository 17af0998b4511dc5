// Stand-in for the product's ways in which code uses what a reference refers to.
using System;

namespace JetBrains.MelbeTra.Psi
{
  [Flags]
  public enum ReferenceAccessType
  {
    OTHER = 0,
    READ = 1,
    WRITE = 2,
    USE = 4
  }
}
