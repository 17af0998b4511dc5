/*
 * Holds shared GroupingId values, each built from a fixed string, that name grouping modes;
 * GraphInputSettings takes SolutionFolders as its default.
 */
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
    public static class ArchitectureGroupings
    {
        /// <summary>
        /// None is an id like the others, not a null value.
        /// </summary>
        public static GroupingId None = new GroupingId("None");
        public static GroupingId SolutionFolders = new GroupingId("Solution Folders");
        public static GroupingId FileStructure = new GroupingId("File Structure");

        public static GroupingId ProjectStructure = new GroupingId("ProjectStructure");
        public static GroupingId Namespaces = new GroupingId("Namespaces");
    }
}
