// Stand-in for the coverage workspace's coverage tree of a snapshot, with its quick search, the filters of its results and
// the choice of the unit tests whose coverage it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using System.Text.RegularExpressions;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeQuickSearch;
using JetBrains.dotCover.Workspace.Contract.CoverageTreeReverseCoverage;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.UnitTesting;
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.dotCover.Workspace.Local
{
  /// <summary>
  /// The coverage tree of the snapshot of a workspace that runs in this process: its assemblies, their namespaces (nested by their parts, or each as one node
  /// when the presentation flattens them), the types in them and the types' members, each with the statements under it
  /// that ran. A node keeps its id while the snapshot is open, through each rebuilding of the tree, which the structure
  /// changed signal tells of. The filters of the results hide members: auto-properties' accessors when asked, those of
  /// source files that the masks match, those under the nodes the user excluded, and, while the user keeps only some
  /// nodes, all others. Where only some unit tests' coverage is shown, a member's statements count as run only where one
  /// of those tests covered it (the snapshot keeps the tests that covered each member, not each statement). A node is
  /// known by its path: "A:" its assembly, "N:" its namespace (or the part of it that the node stands for), "T:" its
  /// type, "M:" its member, as far as it goes.
  /// </summary>
  public sealed class SnapshotCoverageTree : ICoverageTreeStructureProvider, ICoverageTreeQuickSearchService, IAutoPropertiesFilterConfigurator,
    IDocumentsFilterConfigurator, IManualNodesFilterConfigurator, JetBrains.dotCover.Workspace.Contract.SolutionBasedCoverageTree.ISolutionBasedCoverageTreeConfigurator,
    IUnitTestsCoverageTreeConfigurator
  {
    private bool mySolutionStructureMatchingEnabled;

    /// <summary>Whether the tree is to be matched with the solution's structure; the engine's regrouping by projects is
    /// not rebuilt, so the tree keeps the assemblies' namespaces.</summary>
    public bool GetSolutionStructureMatchingEnabled() => mySolutionStructureMatchingEnabled;

    public void SetSolutionStructureMatchingEnabled(bool enabled) => mySolutionStructureMatchingEnabled = enabled;

    private static readonly SignalId ourStructureChangedSignalId = new SignalId("CoverageTreeStructureChanged");

    private readonly CoverageSnapshot mySnapshot;
    private bool myNamespacesFlattened;
    private readonly IWorkspaceSignalReceiver mySignalReceiver;
    private readonly Dictionary<string, CoverageNodeId> myIds = new Dictionary<string, CoverageNodeId>();
    private Dictionary<CoverageNodeId, Node> myNodes = new Dictionary<CoverageNodeId, Node>();
    private List<Node> myRoots = new List<Node>();
    private readonly object myLock = new object();
    private bool myHideAutoProperties;
    private Regex[] myDocumentMasks = new Regex[0];
    private List<string[]> myExcludedPaths = new List<string[]>();
    private List<string[]> myIncludedPaths = new List<string[]>();
    private Func<CoveringTestId, bool> myShownTests;

    private sealed class Node
    {
      public CoverageNodeInfo Info;
      public string[] Path;
      public Node Parent;
      public readonly List<Node> Children = new List<Node>();
    }

    public SnapshotCoverageTree(CoverageSnapshot snapshot, IWorkspaceSignalReceiver signalReceiver)
    {
      mySnapshot = snapshot;
      mySignalReceiver = signalReceiver;
      Build();
    }

    public void SetNamespacesFlattened(bool flattened)
    {
      myNamespacesFlattened = flattened;
      Rebuild();
    }

    private void Rebuild()
    {
      Build();
      mySignalReceiver.Fire(ourStructureChangedSignalId);
    }

    private void Build()
    {
      lock (myLock)
        BuildUnderLock();
    }

    private void BuildUnderLock()
    {
      var nodes = new Dictionary<CoverageNodeId, Node>();
      var roots = new List<Node>();
      var flatten = myNamespacesFlattened;
      foreach (var assembly in mySnapshot.Members.Where(member => !IsHidden(member)).GroupBy(member => member.Assembly).OrderBy(group => group.Key, StringComparer.Ordinal))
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
          var prefix = "";
          foreach (var part in parts)
          {
            key += "/" + part;
            prefix = prefix.Length == 0 ? part : prefix + "." + part;
            var existing = siblings.FirstOrDefault(node => node.Info.Name == part && node.Info.Kind == CoverageNodeKind.Namespace);
            if (existing == null)
            {
              existing = new Node
              {
                Info = new CoverageNodeInfo(GetId(key), CoverageNodeKind.Namespace, part, 0, 0), Parent = parent,
                Path = new[] {"A:" + assemblyKey, "N:" + prefix}
              };
              siblings.Add(existing);
            }
            parent = existing;
            siblings = existing.Children;
          }
          foreach (var type in ns.GroupBy(member => member.Type))
          {
            var typeKey = assemblyKey + "/" + ns.Key + "/" + type.Key;
            var typePath = (ns.Key.Length == 0 ? new[] {"A:" + assemblyKey} : new[] {"A:" + assemblyKey, "N:" + ns.Key}).Concat(new[] {"T:" + type.Key}).ToArray();
            var typeNode = new Node {Info = new CoverageNodeInfo(GetId(typeKey), CoverageNodeKind.Type, type.Key, 0, 0), Parent = parent, Path = typePath};
            foreach (var member in type)
              typeNode.Children.Add(new Node
              {
                Info = new CoverageNodeInfo(GetId(typeKey + "/" + member.Member), CoverageNodeKind.Member, member.Member, GetCoveredStatements(member), member.Statements.Length),
                Parent = typeNode,
                Path = typePath.Concat(new[] {"M:" + member.Member}).ToArray()
              });
            siblings.Add(typeNode);
          }
        }
        var assemblyNode = new Node {Info = new CoverageNodeInfo(GetId(assemblyKey), CoverageNodeKind.Assembly, assemblyKey, 0, 0), Path = new[] {"A:" + assemblyKey}};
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

    /// <summary>The member's statements that ran, where all tests' coverage is shown or a shown test covered it; else none.</summary>
    private int GetCoveredStatements(CoveredMember member) =>
      myShownTests == null || member.CoveringTests != null && member.CoveringTests.Any(myShownTests) ? member.CoveredStatements : 0;

    public Task SetTotalGroupAsActiveAsync() => ShowTests(null);

    public Task SetUnitTestSessionTotalGroupAsActiveAsync(string sessionId) => ShowTests(test => sessionId != null && test.SessionId == sessionId);

    public Task SetActiveElementsAsync(string sessionId, CustomEnumerable<UnitTestPersistentElementId> elementIds)
    {
      var ids = new HashSet<string>(elementIds.Select(id => id.Id));
      return ShowTests(test => test.SessionId == sessionId && ids.Contains(test.UnitTestPersistentElementId.Id));
    }

    /// <summary>Shows the coverage of the tests that the condition holds for (of all tests where there is none).</summary>
    private Task ShowTests(Func<CoveringTestId, bool> shownTests)
    {
      myShownTests = shownTests;
      Rebuild();
      return Task.FromResult(true);
    }

    /// <summary>Whether a filter hides the member.</summary>
    private bool IsHidden(CoveredMember member) =>
      myHideAutoProperties && member.IsAutoProperty
      || IsInFilteredDocument(member)
      || myExcludedPaths.Any(path => Covers(path, member))
      || myIncludedPaths.Count > 0 && !myIncludedPaths.Any(path => Covers(path, member));

    private bool IsInFilteredDocument(CoveredMember member) =>
      member.Document.Length > 0 && myDocumentMasks.Any(mask => mask.IsMatch(member.Document));

    /// <summary>Whether the member stands under the node of the path.</summary>
    private static bool Covers(string[] path, CoveredMember member) => path.All(item =>
    {
      var value = item.Substring(2);
      switch (item[0])
      {
        case 'A': return member.Assembly == value;
        case 'N': return member.Namespace == value || member.Namespace.StartsWith(value + ".", StringComparison.Ordinal);
        case 'T': return member.Type == value;
        default: return member.Member == value;
      }
    });

    /// <summary>The members shown under the node; none for a node that is not in the tree.</summary>
    public IEnumerable<CoveredMember> GetMembers(CoverageNodeId nodeId)
    {
      var path = GetPath(nodeId);
      return path == null ? new CoveredMember[0] : mySnapshot.Members.Where(member => !IsHidden(member) && Covers(path, member)).ToList();
    }

    /// <summary>The path of the node; null for a node that is not in the tree.</summary>
    public string[] GetPath(CoverageNodeId nodeId)
    {
      lock (myLock)
        return myNodes.TryGetValue(nodeId, out var node) ? node.Path : null;
    }

    public void SetHideAutoProperties(bool hideAutoProperties)
    {
      myHideAutoProperties = hideAutoProperties;
      Rebuild();
    }

    bool IAutoPropertiesFilterConfigurator.HasCurrentlyExcludedNodes() => myHideAutoProperties && mySnapshot.Members.Any(member => member.IsAutoProperty);

    /// <summary>? matches a character, * any characters but a folder's separator, ** any characters; case aside.</summary>
    public void SetFilteredDocumentMasks(string[] masks)
    {
      myDocumentMasks = masks.Select(mask => new Regex("(^|[\\\\/])" + Regex.Escape(mask).Replace("\\*\\*", "\u0001").Replace("\\*", "[^\\\\/]*")
        .Replace("\\?", "[^\\\\/]").Replace("\u0001", ".*") + "$", RegexOptions.IgnoreCase)).ToArray();
      Rebuild();
    }

    bool IDocumentsFilterConfigurator.HasCurrentlyExcludedNodes() => mySnapshot.Members.Any(IsInFilteredDocument);

    public bool CanExcludeNodes(CoverageNodeId[] nodeIds) => nodeIds.Length > 0 && nodeIds.All(id => GetPath(id) != null);

    public Task<CoverageNodeId[]> ExcludeNodes(CoverageNodeId[] nodeIds)
    {
      lock (myLock)
        myExcludedPaths = myExcludedPaths.Concat(nodeIds.Select(GetPath).Where(path => path != null)).ToList();
      Rebuild();
      return Task.FromResult(nodeIds);
    }

    public bool CanExcludeAllNodesExcept(CoverageNodeId[] nodeIds) => CanExcludeNodes(nodeIds);

    public Task ExcludeAllNodesExcept(CoverageNodeId[] nodeIds)
    {
      lock (myLock)
        myIncludedPaths = nodeIds.Select(GetPath).Where(path => path != null).ToList();
      Rebuild();
      return Task.FromResult(true);
    }

    public Task ResetExcludedNodes()
    {
      SetExcludedAndIncludedPaths(new string[0][], new string[0][]);
      return Task.FromResult(true);
    }

    bool IManualNodesFilterConfigurator.HasCurrentlyExcludedNodes() => myExcludedPaths.Count > 0 || myIncludedPaths.Count > 0;

    public string[][] GetExcludedPaths() => myExcludedPaths.ToArray();

    public string[][] GetIncludedPaths() => myIncludedPaths.ToArray();

    public void SetExcludedAndIncludedPaths(string[][] excludedPaths, string[][] includedPaths)
    {
      lock (myLock)
      {
        myExcludedPaths = excludedPaths.ToList();
        myIncludedPaths = includedPaths.ToList();
      }
      Rebuild();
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
