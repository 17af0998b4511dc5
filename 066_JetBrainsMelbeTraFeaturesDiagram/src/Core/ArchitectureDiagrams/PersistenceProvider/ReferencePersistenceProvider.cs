/*
 * Persists module-to-module reference edges as Reference XML elements. Each element holds the
 * edge's own identifier, the source and target node identifiers, and a name. On load it rebuilds
 * the edge between nodes already in the graph, so Module elements must be read before it.
 */
using System;
using JetBrains.Application.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.MSBuild;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider
{
  [ShellFeaturePart]
  public class ReferencePersistenceProvider : IArchitecturePersistenceProvider
  {
    private const string TagName = "Reference";

    public virtual bool IsApplicable(IDiagramGraphElement graphElement)
    {
      return (graphElement is IArchitectureModuleToModuleReference);
    }

    public virtual bool IsApplicable(System.Xml.XmlElement xmlElement)
    {
      return xmlElement.Name == TagName;
    }
    
    public virtual System.Xml.XmlElement WriteToXml(IProjectModelGraphElement graphElement, System.Xml.XmlDocument document)
    {
      var reference = graphElement as IArchitectureModuleToModuleReference;
      if (reference == null)
        throw new ArgumentNullException("ReferencePersistenceProvider unapplicable to: " + graphElement.GetType().Name);

      // A reference whose source isn't a project model node throws here, because its SourceId
      // could not be written.
      var source = reference.Source as IProjectModelNode;
      if (source == null)
        throw new ArgumentNullException("Reference source should be project model element");

      var xmlElement = document.CreateElement(TagName);
      xmlElement.SetAttribute("Identifier", reference.SolutionIdentifier);
      xmlElement.SetAttribute("SourceId", source.SolutionIdentifier);
      xmlElement.SetAttribute("Name", reference.Name);

      var target = reference.Target as IProjectModelNode;
      // A target that is null, or isn't a project model node, is written as an empty TargetId.
      if (target != null)
        xmlElement.SetAttribute("TargetId", target.SolutionIdentifier);
      else
        xmlElement.SetAttribute("TargetId", string.Empty);

      return xmlElement;
    }

    public virtual void ReadFromXml(System.Xml.XmlElement xmlElement, IArchitecturePersistentGraph graph)
    {
      if (xmlElement.Name != TagName)
        return;

      var identifier = xmlElement.GetAttribute("Identifier");
      if (identifier.IsNullOrEmpty())
        return;

      var name = xmlElement.GetAttribute("Name");

      var sourceId = xmlElement.GetAttribute("SourceId");
      // The element is dropped when it has no source id or its source node isn't already in the
      // graph, since an edge needs a source.
      if (sourceId.IsNullOrEmpty())
        return;

      var source = graph.TryGetGraphElement(sourceId) as IDiagramGraphNode;
      if (source == null)
        return;

      var targetId = xmlElement.GetAttribute("TargetId");
      // The target may be missing from the graph. The lookup then yields null, and the edge
      // constructor marks the edge invalid instead of dropping it.
      var target = graph.TryGetGraphElement(targetId) as IDiagramGraphNode;

      var edge = new ProjectToModuleReferenceEdge(identifier, name, source, target);
      graph.AddElement(edge);
    }
  }
}
