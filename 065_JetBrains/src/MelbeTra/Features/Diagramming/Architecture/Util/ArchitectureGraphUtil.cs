/*
 * Collects IProject instances for the architecture diagram, either from the nodes selected in a
 * descriptor's graph or by walking project model elements with SimpleProjectsVisitor. The visitor
 * descends only through projects, skipping plain folders, files and references. It keeps projects
 * that ProjectUtil treats as user-visible, storing them in a hash set so a project reached twice
 * appears once.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Util
{
  public static class ArchitectureGraphUtil
  {
    public static List<IProject> GetProjectsFromSelection(
      ArchitectureGraphDescriptor descriptor,
      ISolution solution)
    {
      // Only selected leaf nodes are considered; nodes that are not project nodes, or that do not
      // resolve to an IProject in this solution, are skipped.
      var nodeSelection = descriptor.ArchitectureJalsaTroWrapper.GetSelectedLeafNodes();
      var projects = new List<IProject>();
      foreach (var graphNode in nodeSelection)
      {
        var node = graphNode as IArchitectureProjectNode;
        if (node != null)
        {
          var project = node.GetProjectModelElement(solution) as IProject;
          if (project != null)
          {
            projects.Add(project);
          }
        }
      }

      return projects;
    }

    public static List<IProject> GetAllProjectsInside(
      ArchitectureGraphDescriptor descriptor,
      ISolution solution,
      IEnumerable<IProjectModelElement> elements)
    {
      // Set when any element is a project of kind SOLUTION_FOLDER; one such element is enough to
      // filter the whole result.
      var isSolutionSelected = false;
      var visitor = new SimpleProjectsVisitor();
      foreach (var element in elements)
      {
        var elementProject = element as IProject;
        if (elementProject != null && elementProject.ProjectProperties.ProjectKind == ProjectKind.SOLUTION_FOLDER)
        {
          isSolutionSelected = true;
        }

        element.Accept(visitor);
      }

      if (!isSolutionSelected)
      {
        // List order follows the hash set's enumeration.
        return visitor.Results.ToList();
      }
      else
      {
        // Keeps only projects already present in the view graph; for example, a solution folder
        // holding A and B with only A drawn yields [A].
        return visitor.Results.Where(project =>
        {
          return descriptor.ViewGraph.TryGetGraphElement(project) != null;
        }).ToList();
      }
    }

    /// <summary>
    /// Same walk without the view graph filter, returning every user-visible project found.
    /// </summary>
    public static List<IProject> GetAllProjectsInside(ISolution solution,
      IEnumerable<IProjectModelElement> elements)
    {
      var visitor = new SimpleProjectsVisitor();

      foreach (var element in elements)
      {
        element.Accept(visitor);
      }

      return visitor.Results.ToList();
    }
  }

  internal class SimpleProjectsVisitor : RecursiveProjectVisitor
  {
    private readonly JetHashSet<IProject> myResults = JetHashSet<IProject>.NewInstance();

    public JetHashSet<IProject> Results
    {
      get { return myResults; }
    }

    public override void VisitProject(IProject project)
    {
      // Children are visited before this project is tested, so nested projects are collected
      // whether or not the parent itself is kept.
      base.VisitProject(project);
      if (ProjectUtil.IsProjectFromUserView(project))
        Results.Add(project);
    }

    public override void VisitProjectFolder(IProjectFolder projectFolder)
    {
      // A plain folder ends the walk at that point; only a folder that is itself a project is
      // descended into.
      if (!(projectFolder is IProject))
        return;
      base.VisitProjectFolder(projectFolder);
    }

    /// <summary>
    /// These empty overrides replace the base handling of files and references, so none of them add
    /// to the results.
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

    public override void VisitAssemblyToAssemblyReference(IAssemblyToAssemblyReference reference)
    {
    }
  }
}
