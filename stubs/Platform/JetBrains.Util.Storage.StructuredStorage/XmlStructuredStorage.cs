// Stand-in for the platform's structured storage format: an XML element, values as its attributes, child storages as its child elements.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace JetBrains.Util.Storage.StructuredStorage
{
  internal sealed class XmlStructuredStorage : IStructuredStorage
  {
    private readonly XElement myElement;

    public XmlStructuredStorage(XElement element)
    {
      myElement = element;
    }

    public string GetValue(string name) => myElement.Attribute(name)?.Value;

    public IEnumerable<IStructuredStorage> GetChildren(string name) =>
      myElement.Elements(name).Select(e => (IStructuredStorage) new XmlStructuredStorage(e)).ToList();
  }
}
