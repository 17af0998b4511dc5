/*
 * Defines the grouping identifiers for architecture diagrams, which grouping providers compare
 * against in IsApplicable to decide whether they apply.
 */
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  public static class ArchitectureGroupings
  {
    public static GroupingId None = new GroupingId("None");
    public static GroupingId SolutionFolders = new GroupingId("Solution Folders");
    public static GroupingId FileStructure = new GroupingId("File Structure");
    public static GroupingId ProjectStructure = new GroupingId("ProjectStructure");
    public static GroupingId Namespaces = new GroupingId("Namespaces");
  }
}
