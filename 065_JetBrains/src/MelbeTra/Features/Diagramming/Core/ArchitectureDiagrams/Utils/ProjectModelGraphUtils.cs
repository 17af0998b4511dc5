/*
 * Graph helpers for architecture diagrams: reachability and path collection over project-model
 * edges, a diff between two view graphs, and walks over a solution's project references.
 * PathExists and GetPath drive GraphUtils.GraphDfs with a node callback, an edge filter and a
 * leave callback. SolutionDfs resolves each module reference to a project and recurses into
 * projects the graph does not yet hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.UI.Diagramming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils
{
    public static class ProjectModelGraphUtils
    {
        /// <summary>
        /// Marks each node reachable from `from` through Next edges inside the graph, then checks
        /// whether `to` is among them. For example, with A-Next-&gt;B and B-Cyclic-&gt;C,
        /// PathExists(A, C) is false because the Cyclic edge is filtered out.
        /// </summary>
        public static bool PathExists(IDiagramGraph graph, IDiagramGraphNode from, IDiagramGraphNode to)
        {
            var visited = new JetHashSet<IDiagramGraphNode>();
            GraphUtils.GraphDfs(from, graph, node =>
            {
                // Refusing nodes that are outside the graph or already visited keeps the walk
                // finite when the graph has cycles.
                if (!graph.ContainsNode(node) || visited.Contains(node)) return false;
                visited.Add(node);
                return true;

            }, edge =>
            {
                var packageArrowEdge = edge as IProjectModelEdge;
                return packageArrowEdge != null && packageArrowEdge.Type == DependencyType.Next;
            }, node =>
            {
            });
            return visited.Contains(to);
        }
        
        /// <summary>
        /// Returns true when some ModulesPathEdge in the persistent owner has a target, has both
        /// ends shown in this view, and has no Next path between those ends.
        /// </summary>
        public static bool HasAnyPath(IArcitectureViewGraph graph)
        {
            return graph.PersistentOwner.Edges.OfType<ModulesPathEdge>().Any(edge => 
                edge.Target != null && graph.ContainsNode(edge.Source) && graph.ContainsNode(edge.Target) && !PathExists(graph, edge.Source, edge.Target));
        }

        /// <summary>
        /// Compares by containment only. Old elements that are absent from the new view go to
        /// ElementsToRemove, and new elements absent from the old view go to NewElements.
        /// </summary>
        public static GraphDiff GetDiff(IArcitectureViewGraph oldView, IArcitectureViewGraph newView)
        {
            var oldToNewElements = new GraphDiff();
            foreach (var node in oldView.Nodes)
            {
                // A node counts as kept if the new view holds it either as a node or as a group.
                if (!newView.ContainsNodeOrGroup(node))
                {
                    oldToNewElements.ElementsToRemove.Add(node);
                }
            }

            foreach (var groupNode in oldView.GroupNodes)
            {
                if (!newView.GroupNodes.Contains(groupNode))
                {
                    oldToNewElements.ElementsToRemove.Add(groupNode);
                }
            }

            foreach (var edge in oldView.Edges)
            {
                if (!newView.ContainsEdge(edge))
                {
                    oldToNewElements.ElementsToRemove.Add(edge);
                }
            }

            foreach (var node in newView.Nodes)
            {
                if (!oldView.ContainsNodeOrGroup(node))
                {
                    oldToNewElements.NewElements.Add(node);
                }
            }

            foreach (var groupNode in newView.GroupNodes)
            {
                if (!oldView.GroupNodes.Contains(groupNode))
                {
                    oldToNewElements.NewElements.Add(groupNode);
                }
            }

            foreach (var edge in newView.Edges)
            {
                if (!oldView.ContainsEdge(edge))
                {
                    oldToNewElements.NewElements.Add(edge);
                }
            }
            return oldToNewElements;
        }

        /// <summary>
        /// localPath mirrors the current DFS branch, and Cyclic edges are not followed. For
        /// example, with A-&gt;B-&gt;C, reaching C copies [A, B] into result, and removing A leaves
        /// {B}; `to` itself is never added.
        /// </summary>
        public static ICollection<IDiagramGraphNode> GetPath(IDiagramGraphNode from, IDiagramGraphNode to, IDiagramGraph graph)
        {
            var localPath = new Stack<IDiagramGraphNode>();
            var result = new JetHashSet<IDiagramGraphNode>();
            GraphUtils.GraphDfs(from, graph, node =>
            {
                if (node.Equals(to))
                {
                    result.AddRange(localPath);
                    // Pushing `to` keeps the stack balanced with the Pop in the leave callback.
                    localPath.Push(to);
                }
                else
                {
                    localPath.Push(node);
                }
                return true;
            }, edge =>
            {
                var packageArrowEdge = edge as IProjectModelEdge;
                return packageArrowEdge != null && packageArrowEdge.Type != DependencyType.Cyclic;
            }, node =>
            {
                localPath.Pop();
            });
            // `from` lies at the bottom of every copied branch, so it is removed, leaving only
            // intermediate nodes.
            result.Remove(from);
            return result;
        }

        public static bool ContainsReference(this IProjectModelGraph graph, [NotNull] IProjectToProjectReference reference)
        {
            if (graph.TryGetGraphElement(reference) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Each element gets a fresh collector under a read lock, and the results are merged into
        /// one set, so shared projects appear once.
        /// </summary>
        public static ICollection<IProject> CollectProjects(List<IProjectModelElement> elements)
        {
            using (ReadLockCookie.Create())
            {
                var projectsSet = new HashSet<IProject>();
                foreach (var element in elements)
                {
                    var projectCollector = new UserProjectsCollector();
                    element.Accept(projectCollector);
                    projectsSet.AddRange(projectCollector.SelectedProjects);
                }
                return projectsSet;
            }
        }
        
        /// <summary>
        /// moduleFunc runs first for each project and acts as a gate, since false stops the walk
        /// below that project. referenceAction runs after any recursion, so a target is handled
        /// before the reference to it.
        /// </summary>
        public static void SolutionDfs([NotNull] IProject project, [NotNull] IDiagramGraph graph, OutputAssemblies outputAssembliesService,
            Func<IProject, bool> moduleFunc, Action<IProjectToModuleReference, IProject> referenceAction)
        {
            if (!moduleFunc(project))
                return;

            foreach (var reference in project.GetAllModuleReferences())
            {
                if (reference == null)
                    continue;

                var targetProject = GetTargetProject(reference, outputAssembliesService);
                if (null == targetProject)
                    continue;

                // On cyclic references, the recursion ends only once a callback puts the project
                // in the graph or moduleFunc returns false.
                if (!graph.GetGraphElement(targetProject))
                    SolutionDfs(targetProject, graph, outputAssembliesService, moduleFunc, referenceAction);

                referenceAction(reference, targetProject);
            }
        }

        /// <summary>
        /// Assembly references resolve to an IAssembly that is mapped back to the project that
        /// outputs it. Other reference kinds, and unresolved ones, give null.
        /// </summary>
        private static IProject GetTargetProject(IProjectToModuleReference reference, OutputAssemblies outputAssembliesService)
        {
            if (reference is IProjectToProjectReference r)
            {
                return r.ResolveResult();
            }
            if (!(reference is IProjectToAssemblyReference a))
            {
                return null;
            }
            var resolveResult = ((IProjectToModuleReference) a).ResolveResult() as IAssembly;
            if (resolveResult == null)
                return null;
            return outputAssembliesService.GetProjectByOutputAssembly(resolveResult);
        }
    }
    
    internal class UserProjectsCollector : RecursiveProjectVisitor
    {
        public UserProjectsCollector()
        {
            SelectedProjects = new HashSet<IProject>();
        }

        [NotNull]
        public ICollection<IProject> SelectedProjects { get; protected set; }

        public override void VisitProject(IProject project)
        {
            base.VisitProject(project);
            // base.VisitProject runs whether or not the project is kept; only user-view projects
            // are collected.
            if (project != null && project.IsProjectFromUserView())
            {
                SelectedProjects.Add(project);
            }
        }
    }
}
