using System.Xml.Linq;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag
{
  /// <summary>
  /// The parameters of an XML file, over the bag given: each element under the root gives its name
  /// and its text, e.g. &lt;Output&gt;result.xml&lt;/Output&gt;.
  /// </summary>
  public class XmlParametersBag : CommandLineParametersBag
  {
    public XmlParametersBag(IParametersBag bag, FileSystemPath xmlPath, IMessageWriter messageWriter, PathConverter pathConverter)
      : base(Read(xmlPath), bag)
    {
    }

    private static KeyValueConsumableBag<string> Read(FileSystemPath xmlPath)
    {
      var values = new KeyValueConsumableBag<string>();
      foreach (var element in XDocument.Load(xmlPath.FullPath).Root.Elements())
        values.Add(element.Name.LocalName, element.Value);
      return values;
    }
  }
}
