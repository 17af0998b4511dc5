/*
 * Serializes an architecture assembly node into an XML element named AssemblyGraphNode that
 * carries its solution identifier and validity flag. IsApplicable is the type check a caller makes
 * before calling WriteToXml.
 */
using System.Xml;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider
{
    public class AssemblyNodePersistenceProvider
    {
        public bool IsApplicable(IDiagramGraphElement graphElement)
        {
            return graphElement is IArchitectureAssemblyNode;
        }

        public XmlElement WriteToXml(IDiagramGraphElement graphElement, XmlDocument document)
        {
            var assemblyNode = graphElement as IArchitectureAssemblyNode; 
            Assertion.AssertNotNull(assemblyNode, "dslfajlsdj");

            var result = document.CreateElement("AssemblyGraphNode");
            result.SetAttribute("Identifier", assemblyNode.SolutionIdentifier);
            // IsValid is written through bool.ToString, so this attribute holds "True" or "False".
            result.SetAttribute("isValid", assemblyNode.IsValid.ToString());
            return result;
        }
    }
}
