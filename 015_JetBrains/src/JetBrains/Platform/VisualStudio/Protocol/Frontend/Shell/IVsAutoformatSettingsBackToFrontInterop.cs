/*
 * Queries pretty listing and turns auto-format off for a document moniker; DisableAutoFormat
 * returns an int id, and RestoreAutoFormat takes that id back as disableId.
 */
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsAutoformatSettingsBackToFrontInterop
  {
    bool IsPrettyListingEnabled();
    int DisableAutoFormat(string documentMoniker);
    void RestoreAutoFormat(string moniker, int disableId);
  }
}
