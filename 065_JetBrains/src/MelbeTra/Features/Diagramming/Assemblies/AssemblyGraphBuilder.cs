/*
 * Builds an assembly dependency graph by walking outward, breadth-first, from the starting
 * assemblies. The private constructor does all the work: a queue of assemblies and a set of
 * processed names make sure each assembly name is expanded once, even across reference cycles. For
 * each assembly it adds a resolved node, reads the references from the assembly's file metadata
 * and the project model, and adds an edge to each target. Targets that resolve are queued, so
 * dependencies of dependencies are explored too. Targets that do not resolve become leaf nodes
 * labelled "(unresolved)". Two dictionaries keep one node per name in each state, so repeated
 * references reuse the same node.
 */
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Metadata.Access;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Model2.References;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  /// <summary>
  /// It can only be used through Build, because the constructor is private and fills the graph
  /// before Build returns it.
  /// </summary>
  public class AssemblyGraphBuilder
  {
    private readonly AssemblyDependenciesGraph myGraph = new AssemblyDependenciesGraph();

    /// <summary>
    /// Resolved and unresolved nodes are kept in separate maps, so the same name can appear once in
    /// each state as two different nodes.
    /// </summary>
    private readonly Dictionary<AssemblyNameInfo, AssemblyGraphNode> myResolvedAssemblyToNode =
      new Dictionary<AssemblyNameInfo, AssemblyGraphNode>();

    private readonly Dictionary<AssemblyNameInfo, AssemblyGraphNode> myUnresolvedAssemblyToNode =
      new Dictionary<AssemblyNameInfo, AssemblyGraphNode>();

    private readonly Queue<IAssembly> myAssemblyQueue;
    private readonly AssemblyToAssemblyReferencesResolveManager myAssemblyToAssemblyReferencesResolveManager;

    public static AssemblyDependenciesGraph Build(IEnumerable<IAssembly> assemblies, IProgressIndicator pi,
      AssemblyToAssemblyReferencesResolveManager assemblyToAssemblyReferencesResolveManager)
    {
      var assemblyGraphBuilder = new AssemblyGraphBuilder(assemblies, pi, assemblyToAssemblyReferencesResolveManager);
      return assemblyGraphBuilder.myGraph;
    }

    private AssemblyGraphBuilder(IEnumerable<IAssembly> assemblies, IProgressIndicator pi,
      AssemblyToAssemblyReferencesResolveManager assemblyToAssemblyReferencesResolveManager)
    {
      myAssemblyToAssemblyReferencesResolveManager = assemblyToAssemblyReferencesResolveManager;
      myAssemblyQueue = new Queue<IAssembly>(assemblies);
      var processedAssemblies = new HashSet<AssemblyNameInfo>();
      // A name seen before is skipped, so duplicates in the input or reached through cycles are
      // expanded only once.
      while (myAssemblyQueue.Count > 0)
      {
        var assembly = myAssemblyQueue.Dequeue();
        if (processedAssemblies.Contains(assembly.AssemblyName)) continue;
        processedAssemblies.Add(assembly.AssemblyName);
        ProcessAssemblyReferences(assembly);
      }
    }

    private void ProcessAssemblyReferences(IAssembly assembly)
    {
      // The node is added before any file check, so an assembly with no usable file still appears,
      // just with no outgoing edges.
      var assemblyGraphNode = AddResolvedNode(assembly);
      var assemblyFiles = assembly.GetFiles();
      FileSystemPath fileSystemPath = null;
      // Takes the first file whose location is non-empty and exists on disk. If no file qualifies,
      // the path is null and processing stops.
      foreach (var assemblyFile in assemblyFiles)
      {
        fileSystemPath = assemblyFile.Location;
        if (!(fileSystemPath.IsEmpty || !fileSystemPath.ExistsFile))
          break;
        fileSystemPath = null;
      }

      if (fileSystemPath == null)
        return;

      using (var loader = new MetadataLoader(myAssemblyToAssemblyReferencesResolveManager.CreateMetadataAssemblyResolver(fileSystemPath)))
      {
        var metadataAssembly = loader.TryLoadFrom(fileSystemPath, s => true, true);
        // If the metadata cannot be loaded, the node is kept and gets no edges.
        if (metadataAssembly == null || metadataAssembly.Internals == null)
          return;

        // Starts with every reference name found in the metadata. Names the project model also
        // reports are removed, so the names left over are known only from the metadata. Example:
        // the metadata lists A, B and C, and the model reports A and B; C then gets an unresolved
        // node and an edge.
        var processedAssemblies = new HashSet<AssemblyNameInfo>();


        foreach (var reference in metadataAssembly.Internals.ReferencedAssemblies)
        {
          processedAssemblies.Add(reference.AssemblyName);
        }

        var references =
          assembly.GetAssemblyReferences(UniversalModuleReferenceContext.Instance);

        foreach (var asmRef in references)
        {
          if (processedAssemblies.Contains(asmRef.ReferenceTarget.AssemblyName))
            processedAssemblies.Remove(asmRef.ReferenceTarget.AssemblyName);

          AssemblyGraphNode to;
          // A resolved target is queued every time it is seen; the constructor's processed-name
          // set stops it from being expanded twice.
          var resolvedAssembly = asmRef.GetModuleToAssemblyResolveResult();
          if (resolvedAssembly != null)
          {
            to = AddResolvedNode(resolvedAssembly);
            myAssemblyQueue.Enqueue(resolvedAssembly);
          }
          else
          {
            to = AddUnresolvedNode(asmRef.ReferenceTarget.AssemblyName);
          }
          myGraph.AddEdge(new AssemblyGraphEdge(assemblyGraphNode, to));
        }

        // Metadata-only names never resolve here, so they always become unresolved leaf nodes.
        foreach (var processedAssembly in processedAssemblies)
        {
          var to = AddUnresolvedNode(processedAssembly);
          myGraph.AddEdge(new AssemblyGraphEdge(assemblyGraphNode, to));
        }
      }
    }


    private AssemblyGraphNode AddResolvedNode(IAssembly assembly)
    {
      var assemblyNameInfo = assembly.AssemblyName;
      AssemblyGraphNode assemblyGraphNode;
      if (myResolvedAssemblyToNode.TryGetValue(assemblyNameInfo, out assemblyGraphNode))
        return assemblyGraphNode;
      assemblyGraphNode = new AssemblyGraphNode(assemblyNameInfo, false);
      myResolvedAssemblyToNode.Add(assemblyNameInfo, assemblyGraphNode);
      myGraph.AddNode(assemblyGraphNode);
      return assemblyGraphNode;
    }

    private AssemblyGraphNode AddUnresolvedNode(AssemblyNameInfo assemblyNameInfo)
    {
      AssemblyGraphNode assemblyGraphNode;
      if (myUnresolvedAssemblyToNode.TryGetValue(assemblyNameInfo, out assemblyGraphNode))
        return assemblyGraphNode;
      assemblyGraphNode = new AssemblyGraphNode(assemblyNameInfo, true);
      myUnresolvedAssemblyToNode.Add(assemblyNameInfo, assemblyGraphNode);
      myGraph.AddNode(assemblyGraphNode);
      return assemblyGraphNode;
    }
  }

  /// <summary>
  /// Edge with an empty name that starts out valid; Dump writes nothing.
  /// </summary>
  internal class AssemblyGraphEdge : IDiagramGraphEdge
  {
    private readonly AssemblyGraphNode mySource;
    private readonly AssemblyGraphNode myTarget;

    public AssemblyGraphEdge(AssemblyGraphNode source, AssemblyGraphNode target)
    {
      mySource = source;
      myTarget = target;
      IsValid = true;
    }

    public string Name => "";
    public bool IsValid { get; set; }
    public IDiagramGraphNode Source => mySource;
    public IDiagramGraphNode Target => myTarget;

    public void Dump(System.IO.TextWriter writer)
    {
    }
  }

  internal class AssemblyGraphNode : Application.UI.Diagramming.DiagramGraphNode
  {
    private readonly string myAssemblyName;

    public AssemblyGraphNode(AssemblyNameInfo assemblyNameInfo, bool unresolved)
    {
      // The label has up to three lines: the short name, the version text, and "(unresolved)" for
      // nodes that did not resolve.
      myAssemblyName =
        $@"{assemblyNameInfo.Name}{System.Environment.NewLine}{AssemblyVersionUtil.PresentVersion(assemblyNameInfo)}{
          (unresolved ? (System.Environment.NewLine + @"(unresolved)") : "")
        }";
    }

    public override string Name
    {
      get { return myAssemblyName; }
    }
  }
}
