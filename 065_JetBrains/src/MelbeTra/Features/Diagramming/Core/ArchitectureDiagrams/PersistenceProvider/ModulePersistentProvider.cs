/*
 * Converts project nodes of an architecture diagram to and from XML elements named Module, which
 * store the solution identifier and the name. WriteToXml writes the tag that
 * IsApplicable(XmlElement) accepts, so a written element is routed back to ReadFromXml on load,
 * which rebuilds an ArchitectureProjectNode in the persistent graph.
 */
using System;
using System.Xml;
using JetBrains.Application;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider
{
    [ShellFeaturePart]
    public class ModulePersistentProvider : IArchitecturePersistenceProvider
    {
        private const string TagName = "Module";

        public virtual bool IsApplicable(IDiagramGraphElement graphElement)
        {
            return graphElement is IDiagramGraphNode;
        }

        public virtual bool IsApplicable(XmlElement xmlElement)
        {
            return xmlElement.Name == TagName;
        }

        public virtual XmlElement WriteToXml(IProjectModelGraphElement graphElement, XmlDocument document)
        {
            var projectNode = graphElement as IProjectModelNode;
            // Elements that are not project nodes throw here rather than being skipped, so callers
            // must pass only project nodes.
            if (projectNode == null)
                throw new ArgumentNullException("ModulePersistentProvider is unapplicable to: " + graphElement.GetType().Name);
            
            var result = document.CreateElement(TagName);
            result.SetAttribute("Identifier", projectNode.SolutionIdentifier);
            result.SetAttribute("Name", projectNode.Name);
            return result;
        }
        
        public virtual void ReadFromXml(XmlElement xmlElement, IArchitecturePersistentGraph graph)
        {
            var moduleIdentifier = xmlElement.GetAttribute("Identifier");
            // GetAttribute returns an empty string for a missing attribute, so an element without
            // an Identifier adds nothing to the graph.
            if (moduleIdentifier.IsNullOrEmpty())
                return;
            
            // Name may be empty; only the identifier is required to create the node.
            var name = xmlElement.GetAttribute("Name");
            
            var projectNode = new ArchitectureProjectNode(moduleIdentifier, name);
            graph.AddElement(projectNode);
        }
    }
}
