/*
 * Context action that shows a dependency diagram for the assemblies in the current data context.
 * Update enables it only when a solution is present and GetAssemblies finds at least one assembly.
 * Execute repeats those checks and also requires PSI services and the reference resolve manager.
 * It then takes a read lock, running now or queued, and starts a cancelable single-threaded UI
 * task. That task builds the graph with AssemblyGraphBuilder and opens it in a tool window tied to
 * the solution's lifetime. GetAssemblies merges assemblies from selected project-model elements
 * and from assembly references into one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Model2.References;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Features.Inspections.ReferencesHierarchy;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
    [Action("Show Assembly Dependency Diagram")]
    public class ShowAssemblyDependenciesGraphAction : IExecutableAction, IInsertLast<ReferencesHierarchyActionGroup>
    {
        /// <summary>
        /// Returns false when there is no solution; otherwise true only when the context yields at
        /// least one assembly.
        /// </summary>
        public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
            if (solution == null)
                return false;
            return GetAssemblies(context).Count > 0;
        }

        public void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            // Each missing prerequisite causes a plain return, so the action does nothing instead
            // of throwing.
            var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
            if (solution == null)
                return;
            var psiServices = solution.TryGetComponent<IPsiServices>();
            if (psiServices == null)
                return;
            var assemblies = GetAssemblies(context);
            if (assemblies.Count == 0)
                return;
            var resolveManager = solution.TryGetComponent<AssemblyToAssemblyReferencesResolveManager>();
            if (resolveManager == null)
                return;

            // The delegates capture the assembly set and the resolve manager. They read them when
            // the lock is taken, which may happen after Execute has returned.
            psiServices.Locks.ExecuteOrQueueReadLockEx("ShowAssemblyDependenciesGraphAction.Execute", delegate
            {
                psiServices.GetComponent<UITaskExecutor>().SingleThreaded.ExecuteTask(
                    "Building Assembly Dependencies Graph",
                    TaskCancelable.Yes,
                    delegate(IProgressIndicator pi)
                    {
                      var graph = AssemblyGraphBuilder.Build(assemblies, pi, resolveManager);
                      var viewerTitle = "Assembly Dependencies Graph";
                      // The title names the assembly only when there is a single root, for example
                      // "Assembly Dependencies Graph for Foo". With several roots it stays
                      // generic.
                      if (assemblies.Count == 1)
                      {
                        var asm = assemblies.First();
                        viewerTitle = viewerTitle + " for " + asm.AssemblyName.Name;
                      }
                      
                      solution.GetComponent<IServicesGraphViewer>().ShowDiagramInToolwindow(viewerTitle, graph, solution.GetLifetime());
                    });
            });
        }

        private static HashSet<IAssembly> GetAssemblies(IDataContext context)
        {
            // A set, so an assembly reached both as a selected element and through a reference is
            // a single root.
            var result = new HashSet<IAssembly>();
        
            var pmElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
            if (pmElements != null)
            {
                foreach (var element in pmElements)
                {
                    var assembly = TryGetAssemblyByModelElement(element);
                    if (assembly != null)
                    {
                        result.Add(assembly);
                    }
                }
            }
        
            var psiElements = context.GetData(ProjectModelDataConstants.ASSEMBLY_TO_ASSEMBLY_REFERENCES);
            if (psiElements != null)
            {
                foreach (var element in psiElements)
                {
                    // Invalid references are skipped before resolving, and a reference that does
                    // not resolve adds nothing.
                    if (ReferenceExtensions.IsValid(element))
                    {
                        var assembly = ModuleReferencesResolveStoreEx.GetModuleToAssemblyResolveResult(element);
                        if (assembly != null)
                        {
                            result.Add(assembly);
                        }
                    }
                }
            }
            return result;
        }
     
        [CanBeNull]
        private static IAssembly TryGetAssemblyByModelElement(IProjectModelElement modelElement)
        {
            return (modelElement as IAssembly) ?? TryGetAssemblyByReference(modelElement as IProjectToModuleReference);
        }      

        [CanBeNull]
        private static IAssembly TryGetAssemblyByReference([CanBeNull] IProjectToModuleReference projectToModuleReference)
        {
            return projectToModuleReference == null ? null : projectToModuleReference.ResolveResult() as IAssembly;
        }
    }
}
