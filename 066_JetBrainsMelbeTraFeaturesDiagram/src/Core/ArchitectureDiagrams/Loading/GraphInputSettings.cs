/*
 * Holds the options for building an architecture graph: which projects are in scope, whether
 * transitive references are followed, which grouping to apply, and whether diff, paths and NuGet
 * items are shown. Every value is set once in a constructor and afterwards only read through
 * getters.
 */
using System.Collections.Generic;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  public class GraphInputSettings
  {
    private readonly ICollection<IProject> myScope;
    private readonly bool myIncludeTransitive;
    private readonly GroupingId myGroupingId;
    private readonly bool myShowDiff;
    private readonly bool myShowPaths;
    private readonly bool myShowNuGet;

    public GraphInputSettings(ICollection<IProject> scope, bool includeTransitive, GroupingId groupingId, bool showDiff, 
      bool showPaths, bool showNuGet = false)
    {
      myScope = scope;
      myIncludeTransitive = includeTransitive;
      myGroupingId = groupingId;
      myShowDiff = showDiff;
      myShowPaths = showPaths;
      myShowNuGet = showNuGet;
    }

    /// <summary>
    /// This shortcut takes a selection of projects. It always follows transitive references and
    /// groups by solution folders, and showNuGet still defaults to false.
    /// </summary>
    public GraphInputSettings(ICollection<IProject> selectedProjects, bool showDiff,
      bool showPaths, bool showNuGet = false)
    {
      myScope = selectedProjects;
      myShowDiff = showDiff;
      myShowPaths = showPaths;
      myShowNuGet = showNuGet;
      myIncludeTransitive = true;
      myGroupingId = ArchitectureGroupings.SolutionFolders;
    }

    public GroupingId GroupingId
    {
      get { return myGroupingId; }
    }

    public bool IncludeTransitive
    {
      get { return myIncludeTransitive; }
    }

    public ICollection<IProject> Scope
    {
      get { return myScope; }
    }

    public bool ShowDiff
    {
      get { return myShowDiff; }
    }

    public bool ShowPaths
    {
      get { return myShowPaths; }
    }

    public bool ShowNuGet
    {
      get { return myShowNuGet; }
    }
  }
}
