/*
 * Builds an assembly dependency graph by a breadth-first walk that starts from the given
 * assemblies. The private constructor drains a queue and processes each assembly name once.
 * Processing adds the assembly's node, reads metadata from its first existing file, and adds an
 * edge to every referenced assembly. References that resolve become resolved nodes and are queued
 * for their own processing. References that do not resolve, or that appear only in metadata,
 * become unresolved nodes. Two dictionaries keyed by assembly name make node creation return one
 * node per name for each kind.
 */
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Metadata.Access;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  public class AssemblyGraphBuilder
  {
    /// <summary>
    /// All work happens in the constructor, so the returned graph is already complete.
    /// </summary>
    public static AssemblyDependenciesGraph Build(IEnumerable<IAssembly> assemblies, IProgressIndicator pi, AssemblyToAssemblyReferencesResolveManager assemblyToAssemblyReferencesResolveManager)
    {
      var builder = new AssemblyGraphBuilder(assemblies, pi, assemblyToAssemblyReferencesResolveManager);
      return builder.myGraph;
    }

    private readonly AssemblyDependenciesGraph myGraph = new AssemblyDependenciesGraph();

    private readonly Dictionary<AssemblyNameInfo, AssemblyGraphNode> myResolvedAssemblyToNode =
      new Dictionary<AssemblyNameInfo, AssemblyGraphNode>();

    /// <summary>
    /// Because the maps are separate, one name can have both a resolved and an unresolved node, for
    /// example when one reference to it resolves and another does not.
    /// </summary>
    private readonly Dictionary<AssemblyNameInfo, AssemblyGraphNode> myUnresolvedAssemblyToNode =
      new Dictionary<AssemblyNameInfo, AssemblyGraphNode>();

    private readonly Queue<IAssembly> myAssemblyQueue;
    private readonly AssemblyToAssemblyReferencesResolveManager myAssemblyToAssemblyReferencesResolveManager;

    private AssemblyGraphBuilder(IEnumerable<IAssembly> assemblies, IProgressIndicator pi, AssemblyToAssemblyReferencesResolveManager assemblyToAssemblyReferencesResolveManager)
    {
      myAssemblyToAssemblyReferencesResolveManager = assemblyToAssemblyReferencesResolveManager;
      myAssemblyQueue = new Queue<IAssembly>(assemblies);
      // Keyed by assembly name, so IAssembly objects with the same name are processed once and
      // reference cycles terminate.
      var alreadyProcessed = new HashSet<AssemblyNameInfo>();
      while (myAssemblyQueue.Count > 0)
      {
        var curAssembly = myAssemblyQueue.Dequeue();
        if (alreadyProcessed.Contains(curAssembly.AssemblyName))
          continue;
        alreadyProcessed.Add(curAssembly.AssemblyName);
        ProcessAssemblyReferences(curAssembly);
      }
    }

    private void ProcessAssemblyReferences(IAssembly assembly)
    {
      // The node is added even when no file is found below, so an assembly without a readable file
      // still appears in the graph.
      var startNode = AddResolvedNode(assembly);
      var files = assembly.GetFiles();
      FileSystemPath location = null;
      // Takes the first file whose location is non-empty and exists on disk. If no file qualifies,
      // location ends as null and no edges are added.
      foreach (var file in files)
      {
        location = file.Location;
        if (!location.IsEmpty && location.ExistsFile)
          break;
        location = null;
      }
      if (location == null)
        return;

      using (var loader = new MetadataLoader(myAssemblyToAssemblyReferencesResolveManager.CreateMetadataAssemblyResolver(location)))
      {
        // JetFunc.True accepts any assembly name. A failed load or missing internals leaves the
        // node with no outgoing edges.
        var metadataAssembly = loader.TryLoadFrom(location, JetFunc<AssemblyNameInfo>.True);
        if (metadataAssembly == null || metadataAssembly.Internals == null)
            return;
        // Holds the names listed in metadata. Each name that a project-model reference also covers
        // is removed below, so only metadata-only references remain for the final loop.
        var referencedAssemblies = new HashSet<AssemblyNameInfo>();
        foreach (AssemblyReference referencedAssembly in metadataAssembly.Internals.ReferencedAssemblies)
          referencedAssemblies.Add(referencedAssembly.AssemblyName);

        var references = assembly.GetAssemblyReferences(UniversalModuleReferenceContext.Instance);
        foreach (var reference in references)
        {
          if (referencedAssemblies.Contains(reference.ReferenceTarget.AssemblyName))
            referencedAssemblies.Remove(reference.ReferenceTarget.AssemblyName);

          AssemblyGraphNode endNode;
          // A resolved target is enqueued even if it was already processed; the alreadyProcessed
          // check in the constructor drops the repeat.
          var resolveResult = reference.GetModuleToAssemblyResolveResult();
          if (resolveResult != null)
          {
            endNode = AddResolvedNode(resolveResult);
            myAssemblyQueue.Enqueue(resolveResult);
          }
          else
          {
            endNode = AddUnresolvedNode(reference.ReferenceTarget.AssemblyName);
          }

          myGraph.AddEdge(new AssemblyGraphEdge(startNode, endNode));
        }

        // Example: metadata lists A, B and C, and the model has references to A and B. C gets an
        // unresolved node and an edge here.
        foreach (var assemblyName in referencedAssemblies)
        {
          var endNode = AddUnresolvedNode(assemblyName);
          myGraph.AddEdge(new AssemblyGraphEdge(startNode, endNode));
        }
      }
    }

    /// <summary>
    /// Returns the existing node for this name, or creates one marked resolved, registers it and
    /// adds it to the graph.
    /// </summary>
    private AssemblyGraphNode AddResolvedNode(IAssembly assembly)
    {
      var name = assembly.AssemblyName;      
      AssemblyGraphNode node;
      if (myResolvedAssemblyToNode.TryGetValue(name, out node))
        return node;

      node = new AssemblyGraphNode(name, false);
      myResolvedAssemblyToNode.Add(name, node);
      myGraph.AddNode(node);
      return node;
    }

    private AssemblyGraphNode AddUnresolvedNode(AssemblyNameInfo assemblyNameInfo)
    {
      AssemblyGraphNode node;
      if (myUnresolvedAssemblyToNode.TryGetValue(assemblyNameInfo, out node))
        return node;

      node = new AssemblyGraphNode(assemblyNameInfo, true);
      myUnresolvedAssemblyToNode.Add(assemblyNameInfo, node);
      myGraph.AddNode(node);
      return node;
    }
  }
}
