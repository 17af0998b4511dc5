/*
 * Bundles options for building a project graph: the projects in scope, transitive inclusion,
 * grouping mode, and diff, path and NuGet flags, all set once in a constructor.
 */
using System.Collections.Generic;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  public class GraphInputSettings
  {
    /// <summary>
    /// Stored as passed, not copied, so later changes by the caller show through Scope.
    /// </summary>
    readonly ICollection<IProject> myScope;
    readonly bool myIncludeTransitive;
    readonly GroupingId myGroupingId;
    readonly bool myShowDiff;
    readonly bool myShowPaths;
    readonly bool myShowNuGet;

    public GraphInputSettings(ICollection<IProject> scope, bool includeTransitive,
      GroupingId groupingId, bool showDiff, bool showPaths, bool showNuGet = false)
    {
      myScope = scope;
      myIncludeTransitive = includeTransitive;
      myGroupingId = groupingId;
      myShowDiff = showDiff;
      myShowPaths = showPaths;
      myShowNuGet = showNuGet;
    }

    /// <summary>
    /// Short form, e.g. (projects, false, true) gives IncludeTransitive true, GroupingId
    /// SolutionFolders, ShowPaths true, ShowNuGet false.
    /// </summary>
    public GraphInputSettings(ICollection<IProject> selectedProjects, bool showDiff, bool showPaths,
      bool showNuGet = false)
    {
      myScope = selectedProjects;
      myShowDiff = showDiff;
      myShowPaths = showPaths;
      myShowNuGet = showNuGet;
      myIncludeTransitive = true;
      // The static field is read at construction, so its value at that moment is captured.
      myGroupingId = ArchitectureGroupings.SolutionFolders;
    }


    public GroupingId GroupingId { get { return myGroupingId; } }
    public bool IncludeTransitive { get { return myIncludeTransitive; } }
    public ICollection<IProject> Scope { get { return myScope; } }
    public bool ShowDiff { get { return myShowDiff; } }
    public bool ShowPaths { get { return myShowPaths; } }
    public bool ShowNuGet { get { return myShowNuGet; } }
  }
}
