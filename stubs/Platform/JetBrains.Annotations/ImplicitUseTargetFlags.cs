// Stand-in for the code annotations' flags of what an implicit use covers.
using System;

namespace JetBrains.Annotations
{
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = 1,
    Itself = 1,
    Members = 2,
    WithMembers = 3
  }
}
