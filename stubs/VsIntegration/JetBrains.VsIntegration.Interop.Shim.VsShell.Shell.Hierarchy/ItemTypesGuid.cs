// Stand-in for the IDE integration's guids of the kinds of Visual Studio's hierarchy items (its GUID_ItemType_*).
using System;

namespace JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy
{
  public static class ItemTypesGuid
  {
    /// <summary>A folder that stands for no folder on disk (GUID_ItemType_VirtualFolder).</summary>
    public static readonly Guid VirtualFolder = new Guid("6bb5f8f0-4483-11d3-8bcf-00c04f8ec28c");
  }
}
