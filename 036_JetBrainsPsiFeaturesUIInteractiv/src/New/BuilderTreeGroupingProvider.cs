/*
 * Supplies the two groupings offered for the builder tree, and only when the browser descriptor is
 * a BuilderTreeDescriptor. Each grouping pairs a display name with an ordered list of group
 * providers. Each provider maps a tree item to a group object, or to null for items it does not
 * group. "None" uses only the events-to-projects provider. "ProjectStructure" puts the
 * folder-based provider before it.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.Util;

#nullable enable

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
    [ShellFeaturePart(Instantiation.DemandAnyThreadSafe)]
    public class BuilderTreeGroupingProvider : IGroupingProvider<IBuilderTreeNodeValue>
    {
        /// <summary>
        /// Built once in the constructor; GetGroupings hands back this same array on every call,
        /// whatever descriptor it is given.
        /// </summary>
        private readonly TreeModelGrouping<IBuilderTreeNodeValue>[] myGroupings;

        public BuilderTreeGroupingProvider(BuilderFoldersHolder builderFoldersHolder)
            => myGroupings = new TreeModelGrouping<IBuilderTreeNodeValue>[]
                    {
                        new(GroupingStrings.None, new BuilderTreeEventsToProjectsGroup()),
                        new(GroupingStrings.ProjectStructure, new BuilderTreeProjectStructureGroup(builderFoldersHolder), new BuilderTreeEventsToProjectsGroup())
                    };

        public ICollection<TreeModelGrouping<IBuilderTreeNodeValue>> GetGroupings(TreeModelBrowserDescriptorBase descriptor) => myGroupings;

        public bool IsApplicable(TreeModelBrowserDescriptorBase descriptor) => descriptor is BuilderTreeDescriptor;

        private abstract class BuilderTreeGroupBase : ITreeGroupProvider<IBuilderTreeNodeValue>
        {
            public abstract object? ExtractGroupObject(IBuilderTreeNodeValue item);
        }

        private class BuilderTreeEventsToProjectsGroup : BuilderTreeGroupBase
        {
            /// <summary>
            /// Only BuildEventNodeValue items yield a group object, which is their NodeValue, the
            /// owning project; every other item returns null.
            /// </summary>
            public override object? ExtractGroupObject(IBuilderTreeNodeValue item) => (item as BuildEventNodeValue)?.NodeValue;
        }

        private class BuilderTreeProjectStructureGroup : BuilderTreeGroupBase
        {
            public BuilderTreeProjectStructureGroup(BuilderFoldersHolder builderFoldersHolder) => myBuilderFoldersHolder = builderFoldersHolder;

            /// <summary>
            /// A build event and its project both resolve to the same project here, so an event
            /// gets the same folder group as the project it belongs to.
            /// </summary>
            public override object? ExtractGroupObject(IBuilderTreeNodeValue item)
            {
                ProjectBuildNodeValue? project = null;
                if (item is BuildEventNodeValue buildEventNodeValue)
                {
                    project = buildEventNodeValue.NodeValue;
                }
                else if (item is ProjectBuildNodeValue nodeValue)
                {
                    project = nodeValue;
                }

                if (project != null)
                {
                    var folders = myBuilderFoldersHolder.GetNodesForProject(project);
                    // A null or empty folder list returns null, just like items that are neither
                    // build events nor projects.
                    if (folders is { } builderFolderNodeValues && builderFolderNodeValues.Any())
                    {
                        return new CascadeGroup(builderFolderNodeValues);
                    }

                    return null;
                }

                return null;
            }

            private readonly BuilderFoldersHolder myBuilderFoldersHolder;
        }
    }
}
