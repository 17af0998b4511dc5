namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.PersistenceProvider
{
  using System.Xml;
  using JetBrains.Annotations;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
  using JetBrains.UI.Diagramming.API;

  /// <summary>  The ArchitecturePersistenceProvider interface. </summary>
  public interface IArchitecturePersistenceProvider
  {
    /// <summary>Determines whether <see cref="IArchitecturePersistenceProvider"/> can be applied for <paramref name="graphElement"/>.</summary>
    /// <param name="graphElement">The graph node to check.</param>
    /// <returns>True if applicable.</returns>
    bool IsApplicable([NotNull]IDiagramGraphElement graphElement);

    /// <summary>Determines whether the persistence provider is applicable for specified <paramref name="xmlElement"/>.  </summary>
    /// <param name="xmlElement">The xml element to check.</param>
    /// <returns>True if applicable.</returns>   
    bool IsApplicable([NotNull] XmlElement xmlElement);

    /// <summary>Writes the specified <paramref name="graphElement"/> to xml.  </summary>   
    /// <param name="graphElement">The graph element.</param>
    /// <param name="document">The xml document.</param>
    /// <returns>Xml representation of <paramref name="graphElement"/>.</returns>
    XmlElement WriteToXml([NotNull]IProjectModelGraphElement graphElement, [NotNull]XmlDocument document);

    /// <summary>Reads the graph element from xml.  </summary>
    /// <param name="xmlElement">The xml element.</param>
    /// <param name="graph">The graph.</param>
    void ReadFromXml([NotNull]XmlElement xmlElement, [NotNull]IArchitecturePersistentGraph graph);
  }
}
