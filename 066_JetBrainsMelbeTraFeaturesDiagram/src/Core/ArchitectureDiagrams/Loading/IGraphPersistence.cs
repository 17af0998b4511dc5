namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  using System.Xml;
  using JetBrains.Annotations;
  using JetBrains.Util;

  /// <summary>  The GraphPersistence interface. </summary>
  public interface IGraphPersistence
  {
    /// <summary>Writes the instance of <see cref="IArchitecturePersistentGraph"/> to xml file.</summary>  
    /// <param name="path">The path.</param>
    /// <param name="persistentGraph">The persistent graph.</param>
    void WriteToXml(FileSystemPath path, IArchitecturePersistentGraph persistentGraph);

    /// <summary> Loads the instance of <see cref="IArchitecturePersistentGraph"/> from xml file.    </summary>  
    /// <param name="document">The document.</param>
    /// <returns>The loaded graph.</returns>
    IArchitecturePersistentGraph ReadGraphFromXml([NotNull] XmlDocument document);
  }
}
