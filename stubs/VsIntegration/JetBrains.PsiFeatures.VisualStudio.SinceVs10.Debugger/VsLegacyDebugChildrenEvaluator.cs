// Stand-in for the IDE integration's synchronous reading of a debugger value's children from Visual Studio's
// enumerator (all children, of all attributes, of a frame's locals and arguments), for builders that have no
// asynchronous interface to ask.
using System;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger
{
  public static class VsLegacyDebugChildrenEvaluator
  {
    /// <summary>How many children the value has, and the last of them.</summary>
    public static void CountChildrenAndGetLastLegacy(IDebugProperty2 property, ref int count, ref DEBUG_PROPERTY_INFO last)
    {
      var children = DebugBuiltChildrenLegacy(property, enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_PROP | enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NAME |
                                                        enum_DEBUGPROP_INFO_FLAGS.DEBUGPROP_INFO_NOFUNCEVAL, 0, int.MaxValue);
      if (!children.IsSucceeded)
        throw new InvalidOperationException("Cannot enumerate DebugProperty children");
      count = children.Fetched;
      last = count > 0 ? children[count - 1] : default;
    }

    /// <summary>The children from start to end (not included), by child index; not succeeded when Visual Studio gives
    /// none.</summary>
    public static VsDebugChildrenBuilt DebugBuiltChildrenLegacy(IDebugProperty2 property, enum_DEBUGPROP_INFO_FLAGS flags, int start, int end)
    {
      var filter = EnumChildrenFiltersGuids.GuidFilterAllLocalsPlusArgs;
      property.EnumChildren(flags, 10, ref filter, unchecked((enum_DBG_ATTRIB_FLAGS) ~0L), "", 1000, out var enumerator);
      return new VsDebugChildrenBuilt(enumerator, start, end - start);
    }
  }
}
