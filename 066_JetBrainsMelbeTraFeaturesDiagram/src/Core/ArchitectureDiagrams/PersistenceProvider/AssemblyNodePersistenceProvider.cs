/*
 * Serializes assembly nodes for the architecture graph. IsApplicable accepts only
 * IArchitectureAssemblyNode elements, and WriteToXml turns such a node into an AssemblyGraphNode
 * element.
 */
using System.Xml;
using JetBrains.Application.ComponentModel;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider;
using JetBrains.UI.Diagramming.API;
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
      var architectureAssemblyNode = graphElement as IArchitectureAssemblyNode;
      Assertion.AssertNotNull(architectureAssemblyNode, "dslfajlsdj");

      var xmlElement = document.CreateElement("AssemblyGraphNode");
      xmlElement.SetAttribute("Identifier", architectureAssemblyNode.SolutionIdentifier);
      // The flag is stored through bool.ToString, so the attribute reads "True" or "False".
      xmlElement.SetAttribute("isValid", architectureAssemblyNode.IsValid.ToString());

      return xmlElement;
    }
  }
}
