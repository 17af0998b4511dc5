// Stand-in for the platform's structured storage entry points: opens a storage saved in a stream.
using System;
using System.IO;
using System.Xml.Linq;

namespace JetBrains.Util.Storage.StructuredStorage
{
  public static class StructuredStorages
  {
    public static void OpenStream(Stream stream, Action<IStructuredStorage> action)
    {
      action(new XmlStructuredStorage(XDocument.Load(stream).Root));
    }
  }
}
