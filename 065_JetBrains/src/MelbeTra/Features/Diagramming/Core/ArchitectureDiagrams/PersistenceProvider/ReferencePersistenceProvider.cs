/*
 * Persists module-to-module reference edges as XML elements named Reference, recording the edge
 * identifier, the name and the identifiers of the source and target projects. On reading, both
 * endpoints are looked up in the graph by identifier, so the node elements must already be loaded
 * before any Reference that points to them. A source that is missing from the graph drops the
 * reference, while a missing target leaves the edge with a null target.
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
    public class ReferencePersistenceProvider : IArchitecturePersistenceProvider
    {
        private const string TagName = "Reference";

        public virtual bool IsApplicable(IDiagramGraphElement graphElement)
        {
            return graphElement is IArchitectureModuleToModuleReference;
        }

        public virtual bool IsApplicable(XmlElement xmlElement)
        {
            return xmlElement.Name == TagName;
        }

        public virtual XmlElement WriteToXml(IProjectModelGraphElement graphElement, XmlDocument document)
        {
            var edge = graphElement as IArchitectureModuleToModuleReference;
            if (edge == null)
                throw new ArgumentNullException("ReferencePersistenceProvider unapplicable to: " + graphElement.GetType().Name);

            var sourceProject = edge.Source as IProjectModelNode;
            // The source identifier is what ReadFromXml later resolves, so an edge whose source is
            // not a project node throws instead of being written.
            if (sourceProject == null)
                throw new ArgumentNullException("Reference source should be project model element");
            
            var result = document.CreateElement(TagName);
            result.SetAttribute("Identifier", edge.SolutionIdentifier);
            result.SetAttribute("SourceId", sourceProject.SolutionIdentifier);
            result.SetAttribute("Name", edge.Name);

            var targetProject = edge.Target as IProjectModelNode;
            // A target that is not a project node is still written, as an empty TargetId, so the
            // attribute is always present.
            if (targetProject != null)
                result.SetAttribute("TargetId", targetProject.SolutionIdentifier);
            else
                result.SetAttribute("TargetId", string.Empty);

            return result;
        }

        public virtual void ReadFromXml(XmlElement xmlElement, IArchitecturePersistentGraph graph)
        {
            // This repeats the tag check from IsApplicable so that a direct call with any other
            // element does nothing.
            if (xmlElement.Name != TagName)
                return;

            var edgeIdentifier = xmlElement.GetAttribute("Identifier");
            if (edgeIdentifier.IsNullOrEmpty())
                return;

            var name = xmlElement.GetAttribute("Name");
            var sourceIdentifier = xmlElement.GetAttribute("SourceId");
            if (sourceIdentifier.IsNullOrEmpty())
                return;

            // The cast assumes the persistent graph is also an IProjectModelGraph. A source
            // identifier that does not resolve to a node drops the whole reference.
            var sourceNode = ((IProjectModelGraph) graph).TryGetGraphElement(sourceIdentifier) as IDiagramGraphNode;
            if (sourceNode == null)
                return;
            
            var targetIdentifier = xmlElement.GetAttribute("TargetId");
            // The target is not checked: an identifier that does not resolve to a node leaves
            // targetNode null, and the edge is still created with it.
            var targetNode = ((IProjectModelGraph) graph).TryGetGraphElement(targetIdentifier) as IDiagramGraphNode;
            
            var referenceEdge = new ProjectToModuleReferenceEdge(edgeIdentifier, name, sourceNode, targetNode);
            graph.AddElement(referenceEdge);
        }
    }
}
