// Stand-in for the refactoring engine's item of what a move to folder moves (a file, a type in it; the engine is not
// rebuilt): the items under it, and whether it is moved.
using System.Collections.Generic;
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Refactorings.Move.MoveToFolder
{
  public class MoveToFolderHierarchyItem
  {
    public MoveToFolderHierarchyItem(string name) => Name = name;

    public string Name { get; }

    public IList<MoveToFolderHierarchyItem> Children { get; } = new List<MoveToFolderHierarchyItem>();

    public IProperty<bool> IncludedProperty { get; } = new Property<bool>("MoveToFolderHierarchyItem.Included", true);

    public override string ToString() => Name;
  }
}
