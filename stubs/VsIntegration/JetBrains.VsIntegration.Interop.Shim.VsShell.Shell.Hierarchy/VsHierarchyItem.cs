// Stand-in for the IDE integration's item of a hierarchy of Visual Studio (a project's node): its properties as Visual
// Studio gives them, its parent and visible children; the references folder is the project's child named References
// or Dependencies.
using System;
using System.Collections.Generic;
using JetBrains.VsIntegration.Interop.Declarations.VsShell;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy
{
  public sealed class VsHierarchyItem
  {
    /// <summary>No item (Visual Studio's VSITEMID_NIL).</summary>
    public const uint Nil = 0xFFFFFFFF;

    /// <summary>The hierarchy's root (Visual Studio's VSITEMID_ROOT).</summary>
    public const uint Root = 0xFFFFFFFE;

    public VsHierarchyItem(IVsHierarchy hierarchy, uint itemId)
    {
      Hierarchy = hierarchy;
      ItemId = itemId;
    }

    public IVsHierarchy Hierarchy { get; }
    public uint ItemId { get; }
    public bool IsNil => Hierarchy == null || ItemId == Nil;

    /// <summary>The property; the default when Visual Studio has none of that type.</summary>
    public T GetProperty<T>(VSHPROPID property) =>
      !IsNil && Hierarchy.GetProperty(ItemId, (int) property, out var value) == 0 && value is T typed ? typed : default;

    public Guid GetGuidPropertySafe(VSHPROPID property) =>
      !IsNil && Hierarchy.GetGuidProperty(ItemId, (int) property, out var guid) == 0 ? guid : Guid.Empty;

    public string GetName() => GetProperty<string>(VSHPROPID.Name);

    public string GetCanonicalName() => !IsNil && Hierarchy.GetCanonicalName(ItemId, out var name) == 0 ? name : null;

    /// <summary>The item's parent; no item for the root.</summary>
    public VsHierarchyItem GetParent() => new VsHierarchyItem(Hierarchy, ItemIdOf(GetProperty<object>(VSHPROPID.Parent)));

    public IEnumerable<VsHierarchyItem> VisibleChildren()
    {
      for (var child = new VsHierarchyItem(Hierarchy, ItemIdOf(GetProperty<object>(VSHPROPID.FirstVisibleChild)));
           !child.IsNil;
           child = new VsHierarchyItem(Hierarchy, ItemIdOf(child.GetProperty<object>(VSHPROPID.NextVisibleSibling))))
        yield return child;
    }

    /// <summary>The path of the item's file or folder (its canonical name when it is rooted); null for none.</summary>
    public string TryGetPathString()
    {
      var name = GetCanonicalName();
      return name != null && System.IO.Path.IsPathRooted(name) ? name : null;
    }

    public bool IsReferenceFolderItem()
    {
      if (IsNil || GetParent().ItemId != Root)
        return false;
      var name = GetName();
      return string.Equals(name, "References", StringComparison.OrdinalIgnoreCase) ||
             string.Equals(name, "Dependencies", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Visual Studio gives item ids as int, uint or their boxes.</summary>
    private static uint ItemIdOf(object value) => value switch
    {
      int id => unchecked((uint) id),
      uint id => id,
      _ => Nil
    };
  }
}
