// Stand-in for the platform's reading of extension SDKs: an SDK's manifest (SDKManifest.xml, whose root FileList
// names the SDK in DisplayName), and the Windows SDK that a Windows Store project targets.
using System.Xml.Linq;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CPP;
using JetBrains.ProjectModel.References.Impl;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.References
{
  public static class SdkModuleUtil
  {
    /// <summary>The SDK whose manifest is the file, or lies in the folder; null without a readable manifest.</summary>
    public static SdkModuleInfo GetSdkModuleInfoFromManifest(FileSystemPath path)
    {
      var manifest = path.ExistsFile ? path : path.Combine("SDKManifest.xml");
      if (!manifest.ExistsFile)
        return null;
      try
      {
        return new SdkModuleInfo((string) XDocument.Load(manifest.FullPath).Root?.Attribute("DisplayName"));
      }
      catch (System.Xml.XmlException)
      {
        return null;
      }
    }

    /// <summary>The Windows metadata of the target platform's version; null when no Windows SDK has it.</summary>
    public static IProjectReferenceDescriptor GetWindowsSdkReference(SdkReferenceFactory factory, TargetPlatformData targetPlatformData) =>
      factory.GetWindowsMetadataReference(targetPlatformData.Version);
  }
}
