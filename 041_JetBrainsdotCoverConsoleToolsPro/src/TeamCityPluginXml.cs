/*
 * Opens the plugin XML embedded in this assembly, named by namespace, ".Resources." and file name,
 * and throws rather than returning null when it is missing.
 */
using System;
using System.IO;

namespace JetBrains.dotCover.ConsoleTools.Product
{
  internal static class TeamCityPluginXml
  {
    public const string XmlFileName = "teamcity-plugin.xml";
    public static Stream GetXmlStream()
    {
      var xmlName = typeof(TeamCityPluginXml).Namespace + ".Resources." + XmlFileName;
      var xmlStream = typeof(TeamCityPluginXml).Assembly.GetManifestResourceStream(xmlName);
      if (xmlStream == null)
        throw new ApplicationException("TeamCity plugin xml resource not found");
      return xmlStream;
    }
  }
}
