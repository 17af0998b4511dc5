using System.Linq;
using System.Collections.Generic;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.Filtering;

namespace JetBrains.dotCover.Interactive.Core.FilterManagement.Model
{
  /// <summary>
  /// Adds to the global filters an exclude filter of each node: of its assembly, type (by its full name, its namespaces'
  /// names joined) or member, the other masks any.
  /// </summary>
  [SnapshotPresentationComponent]
  public class CoverageFiltersAdder : ICoverageFiltersAdder
  {
    private readonly ICoverageTreeStructureProvider myStructureProvider;
    private readonly IFilterSettingsManager myFilterSettingsManager;

    public CoverageFiltersAdder(ICoverageTreeStructureProvider structureProvider, IFilterSettingsManager filterSettingsManager)
    {
      myStructureProvider = structureProvider;
      myFilterSettingsManager = filterSettingsManager;
    }

    /// <summary>Filters can be made of assemblies, types and members, into the global scope.</summary>
    public bool CanAddFiltersByCoverageNodes(CoverageNodeId[] nodeIds) =>
      nodeIds.Length > 0 && myFilterSettingsManager.GetAvailableScopes().Contains(FilterScope.Global) &&
      nodeIds.All(id => myStructureProvider.GetNodeInfo(id) is CoverageNodeInfo node && node.Kind != CoverageNodeKind.Namespace);

    public bool AddExcludeFiltersByCoverageNodes(CoverageNodeId[] nodeIds)
    {
      if (!CanAddFiltersByCoverageNodes(nodeIds) || !myFilterSettingsManager.TryGetCoverageFiltersForScope(FilterScope.Global, out var filters))
        return false;
      var added = nodeIds.Select(ToFilter).ToList();
      myFilterSettingsManager.SetCoverageFiltersForScope(FilterScope.Global, new CoverageFilterSet(filters.IncludeFilters, filters.ExcludeFilters.Concat(added)));
      return true;
    }

    private CoverageFilter ToFilter(CoverageNodeId nodeId)
    {
      // The node and those above it, from the assembly down.
      var nodes = new[] {nodeId}.Concat(myStructureProvider.GetParentIds(nodeId)).Reverse().Select(myStructureProvider.GetNodeInfo).ToList();
      string Name(CoverageNodeKind kind) => nodes.FirstOrDefault(node => node.Kind == kind)?.Name;
      var namespaces = nodes.Where(node => node.Kind == CoverageNodeKind.Namespace).Select(node => node.Name).ToList();
      var type = Name(CoverageNodeKind.Type);
      var className = type == null ? "*" : string.Join(".", namespaces.Concat(new[] {type}));
      return new CoverageFilter(Name(CoverageNodeKind.Assembly), "*", className, Name(CoverageNodeKind.Member) ?? "*", true);
    }
  }
}
