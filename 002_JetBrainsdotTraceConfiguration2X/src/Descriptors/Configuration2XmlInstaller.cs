/*
 * Builds the launcher artifact for the standalone executable. It binds the Configuration2Xml
 * environment zone, a basic launcher subsystem, product naming, the icon and the tab-well main
 * method into one artifact.
 */
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.BuildScript.Install;
using JetBrains.Application.BuildScript.Install.Launcher;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.dotTrace.Configuration2Xml.BuildScript;
using JetBrains.dotTrace.Configuration2Xml.Templates;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Util;
using JetBrains.dotTrace.Configuration2Xml.resources;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  public static class Configuration2XmlInstaller
  {
    public static StandaloneLauncherHostArtifact Configuration2XmlLauncher(AllAssembliesOnEverything allass)
    {
      // The version is taken from the current wave info, so the launcher's version follows that
      // value rather than a fixed number.
      var productInfo = new ProductNameAndVersionArtifact("ExampleVendor", "ExampleVendor, Inc", "Configuration2Xml", WaveInfo.Current.AsVersionSemantic());
      return new StandaloneLauncherHostArtifact(
        ZonePart.FromType<IConfiguration2XmlEnvironmentZone>(),
        LauncherSubsystem.basic,
        productInfo,
        (ByteArrayIcon)Resources.ProductIcon,
        LauncherTabWell.MainMethod);
    }
  }
}
