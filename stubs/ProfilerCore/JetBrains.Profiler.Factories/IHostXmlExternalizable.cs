// Stand-in for the profiler's object that is written to an XML element and read back, its parts made by the host.
using System.Xml;

namespace JetBrains.Profiler.Factories
{
  public interface IHostXmlExternalizable
  {
    void ReadFromXml(IHostXmlResurrector hostXmlResurrector, XmlElement element);

    void WriteToXml(XmlElement element);
  }
}
