/*
 * Carries out a "Move to Folder" refactoring when a diagram node is reparented onto a project
 * folder group node, then refreshes the diagram. The constructor picks a drag-drop executor from
 * the solution's feature parts, and ReparentingAllowed reports whether one was found.
 * DoMoveToFolderAndUpdate resolves the project item behind the moved node, collects the types on
 * the other end of its incoming edges and asks for confirmation. Then, under a write lock, it runs
 * the executor, finds the moved item in the target folder by its old name, and adds that item's
 * types plus the collected ones back to the diagram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Feature.Services.Gestures;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;
using JetBrains.Diagramming.Wrapper;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class MoveToFolderHelper
    {
        private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;
        private readonly SolutionFeaturePartsContainer myContainer;
        private readonly IShellLocks myLocks;
        private readonly IDragDropExecutor myExecutor;
        private readonly ISolution mySolution;

        public MoveToFolderHelper(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
        {
            myLocks = Shell.Instance.Locks;
            myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
            mySolution = typeDependenciesDiagramDescriptor.Solution;
            // Order matters here: mySolution must be set before this line, because the container
            // is read through the Solution property, and myContainer must be set before
            // GetExecutor, which reads it.
            myContainer = Solution.GetComponent<SolutionFeaturePartsContainer>();
            myExecutor = GetExecutor();
        }

        public ISolution Solution { get { return mySolution; } }

        private IDragDropExecutor GetExecutor()
        {
            // All drag-drop executors are fetched, and any executor overridden by another
            // component is removed.
            List<IDragDropExecutor> executors = myContainer.GetFeatureParts<IDragDropExecutor>(executor => true).ToList().FilterOverriddenComponents().ToList();
            if (executors.Any())
            {
                // A single executor is used whatever its name. With several, the one whose
                // PresentableName is exactly "MoveToFolder" is chosen, or null if none has that
                // name. No executors at all also gives null.
                return executors.HasMoreThan(1) ? executors.FirstOrDefault(executor => executor.PresentableName.Equals("MoveToFolder")) : executors.First();
            }
            else return null;
        }

        public bool ReparentingAllowed()
        {
            // Check this before calling DoMoveToFolderAndUpdate, which calls myExecutor without
            // testing it for null.
            return myExecutor != null;
        }

        internal void DoMoveToFolderAndUpdate(ReparentingDataClass reparentingDataClass)
        {
            // The new parent must be a project folder group node; any other kind fails the
            // assertion.
            var projectFolderGroupNode = reparentingDataClass.NewParentNode as ProjectFolderGroupNode;
            Assertion.AssertNotNull(projectFolderGroupNode, "projectFolderGroupNode");

            IProjectItem projectItemToMove = null;
            // A type node maps to the project file of its type's single source file, and a type
            // without one fails the assertion.
            var typeElementNode = reparentingDataClass.MovedNode as ITypeElementNode;
            if (typeElementNode != null)
            {
                ITypeElement typeElement = typeElementNode.TypeElement;
                Assertion.AssertNotNull(typeElement, "typeElement != null");
                var singleOrDefaultSOurceFile = typeElement.GetSingleOrDefaultSourceFile();
                Assertion.AssertNotNull(singleOrDefaultSOurceFile, "singleOrDefaultSOurceFile");
                projectItemToMove = singleOrDefaultSOurceFile.ToProjectFile();
            }

            // A moved folder node uses its folder instead. A node of neither kind leaves the item
            // null and fails the assertion below.
            var movedProjectFolderGroupNode = reparentingDataClass.MovedNode as ProjectFolderGroupNode;
            if (movedProjectFolderGroupNode != null)
                projectItemToMove = movedProjectFolderGroupNode.ProjectFolder;
            Assertion.AssertNotNull(projectItemToMove, "project item to move");

            // Related types are read from the diagram before anything is moved or re-added.
            var relatedTypeElements = GetRelatedTypeElements(reparentingDataClass.MovedNode);

            var targetItem = projectFolderGroupNode.ProjectFolder;

            // Moving an item into the folder it already sits in fails the assertion.
            if (projectItemToMove.ParentFolder != null && projectItemToMove.ParentFolder.Equals(targetItem))
                Assertion.Fail("Can't move to itself");

            // If the user declines the confirmation, the method returns without making any
            // changes.
            if (!MessageBox.ShowYesNo(string.Format("You are about to execute 'Move to Folder' refactoring.\n Selected Item: {0}\n Target Folder: {1}", projectItemToMove.Name, ((IProjectItem)targetItem).GetPresentableProjectPath()), "Confirm Execution"))
                return;
            
            myLocks.ExecuteWithWriteLock(
                () =>
                {
                    // The old name is kept because the moved item is looked up by that name in the
                    // target folder after the executor runs.
                    var oldName = projectItemToMove.Location.Name;
                    var parameters = myExecutor.Parameters;
                    parameters["adjustNamespaces"] = true;
                    myExecutor.Execute(projectItemToMove, targetItem, parameters);
                    var typeElementsCollector = new TypeElementsCollector(null);
                    var movedItem = FindMovedItem(targetItem, oldName);
                    Assertion.AssertNotNull(movedItem, "movedItem");
                    // The collector gathers the type elements in the moved item. The related types
                    // are then appended, so the diagram re-adds the moved types and the types
                    // linked to them before dropping empty folders and invalid elements.
                    movedItem.Accept(typeElementsCollector);
                    var typeElements = typeElementsCollector.TypeElements;
                    typeElements.AddRange(relatedTypeElements);
                    myTypeDependenciesDiagramDescriptor.AddTypeElements(typeElements);
                    myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
                });
        }

        /// <summary>
        /// For a type node, only that node is checked; for a folder group node, every type node
        /// nested in it at any depth is checked. The result is the source of each incoming edge, so
        /// if type node A has one incoming edge from type node C, the result holds C's type.
        /// Duplicates are kept, and other node kinds give an empty list.
        /// </summary>
        private ICollection<ITypeElement> GetRelatedTypeElements(IDiagramGraphNode movedNode)
        {
            var typeElementNodesToCheck = new List<ITypeElementNode>();
            var t = movedNode as ITypeElementNode;
            if (t != null) typeElementNodesToCheck.Add(t);
            else
            {
                var node = movedNode as ProjectFolderGroupNode;
                if (node != null)
                {
                    var typeElementNodes = myTypeDependenciesDiagramDescriptor.JalsaTroWrapper.GetNestedItemsRecursive(node).OfType<ITypeElementNode>();
                    typeElementNodesToCheck.AddRange(typeElementNodes);
                }
            }
            
            var sourceTypeElements = new List<ITypeElement>();
            foreach (var typeElementNode in typeElementNodesToCheck)
            {
                var nodes = typeElementNode.Incoming.Select(edge => edge.Source as ITypeElementNode);
                sourceTypeElements.AddRange(nodes.SelectNotNull(node => node.TypeElement));
            }
            return sourceTypeElements;
        }

        /// <summary>
        /// Searches the target folder for an item with the given name and returns it, or null if
        /// there is none.
        /// </summary>
        private static IProjectItem FindMovedItem(IProjectFolder targetItem, string name)
        {
            var visitor = new FindSpecificNameProjectsVisitor(name, targetItem);
            targetItem.Accept(visitor);
            return visitor.Result;
        }
    }
}
