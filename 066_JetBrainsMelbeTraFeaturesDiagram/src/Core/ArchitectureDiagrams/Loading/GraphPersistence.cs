/*
 * Saves an architecture graph to an XML file and reads it back, handing each element to the one
 * persistence provider that claims it. Writing turns the nodes, then the edges, into child
 * elements of a single root. Reading walks the root's children in document order, and the
 * providers add elements to a fresh graph. Because nodes are written first, a reference read later
 * can find its source and target nodes already in the graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JetBrains.Application;
using JetBrains.Application.ComponentModel;
using JetBrains.Application.Extensibility;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  [ShellComponent]
  public class GraphPersistence: IGraphPersistence
  {
    private const string ROOT_TAG_NAME = "ArchitectureGraph";
    private readonly IFeaturePartsContainer myShellFeaturePartsContainer;

    public GraphPersistence(IFeaturePartsContainer shellFeaturePartsContainer)
    {
      myShellFeaturePartsContainer = shellFeaturePartsContainer;
    }

    public void WriteToXml(FileSystemPath path, IArchitecturePersistentGraph persistentGraph)
    {
      XmlDocument document = new XmlDocument();
      XmlElement root = document.CreateElement(ROOT_TAG_NAME);
      // The predicate accepts every provider. The choice for each element is made in WriteElement,
      // so this list is built only once per save.
      var providers = myShellFeaturePartsContainer.GetFeatureParts<IArchitecturePersistenceProvider>(provider => true).ToList();
      foreach (IProjectModelGraphElement persistentnode in persistentGraph.Nodes.OfType<IProjectModelGraphElement>())
        WriteElement(persistentnode, document, root,  providers);

      foreach (IProjectModelGraphElement persistentEdge in persistentGraph.Edges.OfType<IProjectModelGraphElement>())
        WriteElement(persistentEdge, document, root, providers);

      var serialized = root.OuterXmlIndented();
      path.WriteTextStream(writer => writer.Write(serialized));
    }
    
    private void WriteElement(IProjectModelGraphElement persistentEdge, XmlDocument document, XmlElement root, IEnumerable<IArchitecturePersistenceProvider> providers)
    {
      var edge = persistentEdge;
      var filteredProviders = providers.Where(provider => provider.IsApplicable(edge))
                    .ToList()
                    .FilterOverriddenComponents()
                    .AsList();

      // After filtering, at most one provider may claim an element, and a second one fails this
      // assertion.
      Assertion.Assert(filteredProviders.Count <= 1, "more than one applicable persistent providers");
      var provider = filteredProviders.FirstOrDefault();
      // An element that no provider claims is left out of the file without notice, and a provider
      // that returns null adds nothing.
      if (provider == null)
        return;

      var element = provider.WriteToXml(edge, document);
      if (element != null)
        root.AppendChild(element);
    }

    public IArchitecturePersistentGraph ReadGraphFromXml(XmlDocument document)
    {
      XmlElement root = document.DocumentElement;
      if (root == null)
        return null;

      // A document whose root isn't named ArchitectureGraph yields null rather than an empty
      // graph, and so does a document with no root.
      if (root.Name != ROOT_TAG_NAME)
        return null;

      var graph = new ArchitecturePersistentGraph();

      foreach (XmlElement child in root.ChildElements())
      {
        var element = child;
        // Here the provider is chosen by the XML tag rather than by graph element type, because no
        // graph element exists yet.
        var filteredProviders = myShellFeaturePartsContainer.GetFeatureParts<IArchitecturePersistenceProvider>(provider => provider.IsApplicable(element)).ToList()
                      .FilterOverriddenComponents()
                      .ToList();
        Assertion.Assert(filteredProviders.Count <= 1, "more than one applicable persistent providers");

        var provider = filteredProviders.FirstOrDefault();
        if (provider != null)
          provider.ReadFromXml(element, graph);                 
      }
      return graph;
    }
  }
}
