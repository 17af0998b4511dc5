// Stand-in for the IDE integration's ids of Visual Studio's filters of a property's children.
using System;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public static class EnumChildrenFiltersGuids
  {
    /// <summary>All locals and the arguments of a frame.</summary>
    public static readonly Guid GuidFilterAllLocalsPlusArgs = new Guid("939729a8-4cb0-4647-9831-7ff465240d5f");

    /// <summary>The locals of a frame.</summary>
    public static readonly Guid GuidFilterLocals = new Guid("b200f725-e725-4c53-b36a-1ec27aef12ef");
  }
}
