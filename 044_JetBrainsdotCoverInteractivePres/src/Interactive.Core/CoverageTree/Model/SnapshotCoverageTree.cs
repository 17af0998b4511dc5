using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Interactive.Core.PresentationState.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model
{
  /// <summary>
  /// The coverage tree of the snapshot open: its assemblies, their namespaces (nested by their parts, or each as one node
  /// when the presentation flattens them), the types in them and the types' members, each with the statements under it
  /// that ran. A node keeps its id while the snapshot is open, through each rebuilding of the tree, which the structure
  /// changed signal tells of.
  /// </summary>
  [SnapshotPresentationComponent]
  public class SnapshotCoverageTree : ICoverageTreeStructureProvider, ICoverageTreeQuickSearchService
  {
    private static readonly SignalId ourStructureChangedSignalId = new SignalId("CoverageTreeStructureChanged");

    private readonly CoverageSnapshot mySnapshot;
    private readonly ISnapshotPresentationState myPresentationState;
    private readonly IWorkspaceSignalReceiver mySignalReceiver;
    private readonly Dictionary<string, CoverageNodeId> myIds = new Dictionary<string, CoverageNodeId>();
    private Dictionary<CoverageNodeId, Node> myNodes = new Dictionary<CoverageNodeId, Node>();
    private List<Node> myRoots = new List<Node>();

    private sealed class Node
    {
      public CoverageNodeInfo Info;
      public Node Parent;
      public readonly List<Node> Children = new List<Node>();
    }

    public SnapshotCoverageTree(Lifetime lifetime, CoverageSnapshot snapshot, ISnapshotPresentationState presentationState,
      IWorkspaceSignalReceiver signalReceiver)
    {
      mySnapshot = snapshot;
      myPresentationState = presentationState;
      mySignalReceiver = signalReceiver;
      Build();
      presentationState.FlattenNamespaces.Change.Advise(lifetime, flatten => Rebuild());
    }

    private void Rebuild()
    {
      Build();
      mySignalReceiver.Fire(ourStructureChangedSignalId);
    }

    private void Build()
    {
      var nodes = new Dictionary<CoverageNodeId, Node>();
      var roots = new List<Node>();
      var flatten = myPresentationState.FlattenNamespaces.Value;
      foreach (var assembly in mySnapshot.Members.GroupBy(member => member.Assembly).OrderBy(group => group.Key, StringComparer.Ordinal))
      {
        var assemblyKey = assembly.Key;
        var assemblyChildren = new List<Node>();
        foreach (var ns in assembly.GroupBy(member => member.Namespace))
        {
          // The nodes that stand for the namespace: one, or one for each of its parts.
          var parts = ns.Key.Length == 0 ? new string[0] : flatten ? new[] {ns.Key} : ns.Key.Split('.');
          var siblings = assemblyChildren;
          Node parent = null;
          var key = assemblyKey;
          foreach (var part in parts)
          {
            key += "/" + part;
            var existing = siblings.FirstOrDefault(node => node.Info.Name == part && node.Info.Kind == CoverageNodeKind.Namespace);
            if (existing == null)
            {
              existing = new Node {Info = new CoverageNodeInfo(GetId(key), CoverageNodeKind.Namespace, part, 0, 0), Parent = parent};
              siblings.Add(existing);
            }
            parent = existing;
            siblings = existing.Children;
          }
          foreach (var type in ns.GroupBy(member => member.Type))
          {
            var typeKey = assemblyKey + "/" + ns.Key + "/" + type.Key;
            var typeNode = new Node {Info = new CoverageNodeInfo(GetId(typeKey), CoverageNodeKind.Type, type.Key, 0, 0), Parent = parent};
            foreach (var member in type)
              typeNode.Children.Add(new Node
              {
                Info = new CoverageNodeInfo(GetId(typeKey + "/" + member.Member), CoverageNodeKind.Member, member.Member, member.CoveredStatements, member.Statements.Length),
                Parent = typeNode
              });
            siblings.Add(typeNode);
          }
        }
        var assemblyNode = new Node {Info = new CoverageNodeInfo(GetId(assemblyKey), CoverageNodeKind.Assembly, assemblyKey, 0, 0)};
        foreach (var child in assemblyChildren)
        {
          child.Parent = assemblyNode;
          assemblyNode.Children.Add(child);
        }
        roots.Add(Complete(assemblyNode, nodes));
      }
      myNodes = nodes;
      myRoots = roots;
    }

    /// <summary>Sums the statements of the node's children into it, orders them by name, and indexes them.</summary>
    private static Node Complete(Node node, Dictionary<CoverageNodeId, Node> nodes)
    {
      nodes[node.Info.Id] = node;
      if (node.Children.Count == 0)
        return node;
      foreach (var child in node.Children)
        Complete(child, nodes);
      node.Children.Sort((x, y) => string.CompareOrdinal(x.Info.Name, y.Info.Name));
      node.Info = new CoverageNodeInfo(node.Info.Id, node.Info.Kind, node.Info.Name,
        node.Children.Sum(child => child.Info.CoveredStatements), node.Children.Sum(child => child.Info.TotalStatements));
      return node;
    }

    private CoverageNodeId GetId(string key)
    {
      if (!myIds.TryGetValue(key, out var id))
        myIds[key] = id = new CoverageNodeId(myIds.Count + 1);
      return id;
    }

    public SignalId GetStructureChangedSignalId() => ourStructureChangedSignalId;

    public IList<CoverageNodeInfo> GetChildren(CoverageNodeId parentId)
    {
      if (parentId == null)
        return myRoots.Select(node => node.Info).ToList();
      return myNodes.TryGetValue(parentId, out var parent) ? parent.Children.Select(node => node.Info).ToList() : new List<CoverageNodeInfo>();
    }

    public CoverageNodeInfo GetNodeInfo(CoverageNodeId nodeId) => myNodes.TryGetValue(nodeId, out var node) ? node.Info : null;

    public IList<CoverageNodeId> GetParentIds(CoverageNodeId nodeId)
    {
      var parents = new List<CoverageNodeId>();
      if (myNodes.TryGetValue(nodeId, out var node))
        for (var parent = node.Parent; parent != null; parent = parent.Parent)
          parents.Add(parent.Info.Id);
      return parents;
    }

    /// <summary>A node matches when its name has the filter's characters in their order, whatever their case; the
    /// indices are those of the first such characters.</summary>
    public Task<CoverageTreeQuickSearchResult> GetQuickSearchResultAsync(string filter)
    {
      var matching = new List<MatchingNodeInfo>();
      var parents = new HashSet<CoverageNodeId>();
      foreach (var node in myNodes.Values)
      {
        var indices = Match(node.Info.Name, filter);
        if (indices == null)
          continue;
        matching.Add(new MatchingNodeInfo(node.Info.Id, indices));
        for (var parent = node.Parent; parent != null; parent = parent.Parent)
          parents.Add(parent.Info.Id);
      }
      return Task.FromResult(new CoverageTreeQuickSearchResult(matching, parents));
    }

    private static int[] Match(string name, string filter)
    {
      var indices = new int[filter.Length];
      var position = 0;
      for (var i = 0; i < filter.Length; i++)
      {
        while (position < name.Length && char.ToUpperInvariant(name[position]) != char.ToUpperInvariant(filter[i]))
          position++;
        if (position == name.Length)
          return null;
        indices[i] = position++;
      }
      return indices;
    }
  }
}
