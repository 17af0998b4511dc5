/*
 * Persists project nodes as Module XML elements and rebuilds them on load. Any diagram node is
 * claimed for writing, but only project model nodes can actually be written. When reading, only
 * elements tagged Module are claimed.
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
  public class ModulePersistentProvider : IArchitecturePersistenceProvider
  {
    private const string TagName = "Module";

    public virtual bool IsApplicable(IDiagramGraphElement graphElement)
    {
      return (graphElement is IDiagramGraphNode);
    }

    public virtual bool IsApplicable(System.Xml.XmlElement xmlElement)
    {
      return xmlElement.Name == TagName;
    }

    public virtual System.Xml.XmlElement WriteToXml(IProjectModelGraphElement graphElement, System.Xml.XmlDocument document)
    {
      // A claimed node that isn't an IProjectModelNode makes this throw, with the node's runtime
      // type in the message.
      var persistentnode = graphElement as IProjectModelNode;
      if (persistentnode == null)
        throw new ArgumentNullException("ModulePersistentProvider is unapplicable to: " + graphElement.GetType().Name);

      var xmlElement = document.CreateElement(TagName);
      xmlElement.SetAttribute("Identifier", persistentnode.SolutionIdentifier);
      xmlElement.SetAttribute("Name", persistentnode.Name);
      
      return xmlElement;
    }

    public virtual void ReadFromXml(System.Xml.XmlElement xmlElement, IArchitecturePersistentGraph graph)
    {
      var identifier = xmlElement.GetAttribute("Identifier");
      // An element without an Identifier is skipped and adds no node, while Name may be empty.
      if (identifier.IsNullOrEmpty())
        return;

      var name = xmlElement.GetAttribute("Name");
      // The node is rebuilt from the identifier and name alone. Reference elements later look up
      // this identifier through TryGetGraphElement.
      var node = new ArchitectureProjectNode(identifier, name);
      
      graph.AddElement(node);
    }
  }
}
