/*
 * Collects IProject instances from architecture diagram selections and from sets of project-model
 * elements. GetProjectsFromSelection keeps only selected leaf nodes that are project nodes and
 * resolves each one against the solution. The GetAllProjectsInside overloads walk every element
 * with a SimpleProjectsVisitor, which recurses through the project tree and keeps only projects
 * that pass IsProjectFromUserView. The descriptor overload adds one more filter against
 * descriptor.ViewGraph when any input element is a solution folder.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Util
{
    public static class ArchitectureGraphUtil
    {
        public static List<IProject> GetProjectsFromSelection(ArchitectureGraphDescriptor descriptor,
            ISolution solution)
        {
            // Skips any node that is not a project node, and any node whose element no longer
            // resolves to an IProject, so the result can be empty.
            var nodes = descriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes();
            var results = new List<IProject>();

            foreach (var node in nodes)
            {
                var projectNode = node as IArchitectureProjectNode;
                if (projectNode == null)
                {
                    continue;
                }

                var project = projectNode.GetProjectModelElement(solution) as IProject;
                if (project == null)
                {
                    continue;
                }
                
                results.Add(project);
            }

            return results;
        }

        public static List<IProject> GetAllProjectsInside(this ArchitectureGraphDescriptor descriptor, ISolution solution,
            IEnumerable<IProjectModelElement> elements)
        {
            // When any input is a solution folder, the results are restricted at the end to
            // projects that already have a graph element in descriptor.ViewGraph. Otherwise every
            // visited project is returned.
            var containsSolutionFolders = false;
            var visitor = new SimpleProjectsVisitor();
            
            foreach (var item in elements)
            {
                var project = item as IProject;
                if (project != null)
                {
                    if (project.ProjectProperties.ProjectKind == ProjectKind.SOLUTION_FOLDER)
                    {
                        containsSolutionFolders = true;
                    }
                }
                // Every element is visited, solution folders included, so projects nested inside
                // folders are collected.
                item.Accept(visitor);
            }

            if (!containsSolutionFolders)
            {
                // Builds a fresh list from the visitor's set, so a project reached through several
                // elements appears once.
                return visitor.Results.ToList();
            }

            return visitor.Results.Where(project => descriptor.ViewGraph.TryGetGraphElement(project) != null).ToList();
        }
        
        /// <summary>
        /// Runs the same traversal as the descriptor overload but returns every visited project,
        /// with no view-graph filter.
        /// </summary>
        public static List<IProject> GetAllProjectsInside(ISolution solution, IEnumerable<IProjectModelElement> elements)
        {
            var visitor = new SimpleProjectsVisitor();
            
            foreach (var item in elements)
            {
                item.Accept(visitor);
            }

            return visitor.Results.ToList();
        }
    }

    /// <summary>
    /// Recursive visitor that gathers projects into a set. It descends only through folders that
    /// are themselves projects and ignores files and all reference kinds, so traversal stays on the
    /// project tree.
    /// </summary>
    internal class SimpleProjectsVisitor : RecursiveProjectVisitor
    {
        private readonly JetHashSet<IProject> myResults = JetHashSet<IProject>.NewInstance();

        public JetHashSet<IProject> Results
        {
            get { return myResults; }
        }

        public override void VisitProject(IProject project)
        {
            // Calls the base visit first so that nested projects are reached. The project itself
            // is added only when IsProjectFromUserView holds.
            base.VisitProject(project);

            if (project.IsProjectFromUserView())
            {
                Results.Add(project);
            }
        }

        public override void VisitProjectFolder(IProjectFolder projectFolder)
        {
            // Plain folders inside a project are not entered; only folders that are projects are
            // recursed into.
            if (!(projectFolder is IProject))
            {
                return;
            }
            base.VisitProjectFolder(projectFolder);
        }

        /// <summary>
        /// This and the following empty overrides stop the base visitor from handling files and
        /// references.
        /// </summary>
        public override void VisitProjectFile(IProjectFile projectFile)
        {
        }

        public override void VisitProjectSdkReference(JetBrains.ProjectModel.References.Impl.SdkReferenceImpl sdkReferenceImpl)
        {
        }

        public override void VisitProjectToProjectReference(IProjectToProjectReference reference)
        {
        }

        public override void VisitAssemblyToAssemblyReference(JetBrains.ProjectModel.Model2.Assemblies.Interfaces.IAssemblyToAssemblyReference reference)
        {
        }
    }
}
