using System.Linq;
using System.Xml.Linq;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// Reads the shared data key: each entry of its <c>SharedData</c> element, named by its
  /// <c>x:Key</c>, goes to the <see cref="SharedReferenceRegistry"/>.
  /// </summary>
  public class SharedDataKeyHandler : IElementHandler
  {
    private static readonly XName[] KeyNames =
    {
      XName.Get("Key", "http://www.zaldania.com/xml/jalsatro-common/markup/2.0"),
      XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml")
    };

    private readonly SharedReferenceRegistry registry;

    public SharedDataKeyHandler([NotNull] SharedReferenceRegistry registry)
    {
      this.registry = registry;
    }

    public ProcessingPrecedence Precedence
    {
      get { return ProcessingPrecedence.BeforeChildren; }
    }

    /// <summary>Whether <paramref name="keyDefinition"/> is the shared data key.</summary>
    public bool CanHandle([NotNull] IParseContext context, [NotNull] XElement keyDefinition)
    {
      return GraphMLIOHandler.IsNameMatch(keyDefinition, "SharedData");
    }

    /// <summary>Reads the shared objects of the key's default.</summary>
    public void Initialize([NotNull] IParseContext context, [NotNull] XElement defaultElement)
    {
      HandleData(context, defaultElement);
    }

    public void ApplyDefault(IParseContext context)
    {
    }

    public void HandleData(IParseContext context, XObject node)
    {
      foreach (XElement sharedData in ((XElement) node).Elements().Where(e => e.Name.LocalName == "SharedData"))
      {
        foreach (XElement entry in sharedData.Elements())
        {
          XAttribute key = KeyNames.Select(name => entry.Attribute(name)).FirstOrDefault(a => a != null);
          if (key == null)
          {
            throw new GraphMLParseException("Shared data entry without key: " + entry.Name);
          }
          registry.Add(context, key.Value, entry);
        }
      }
    }
  }
}
