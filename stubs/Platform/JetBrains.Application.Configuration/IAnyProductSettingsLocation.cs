// Stand-in for the platform's place of the settings that the products of one family share.
using JetBrains.Application.Environment.Components;
using JetBrains.Util;

namespace JetBrains.Application.Configuration
{
  public interface IAnyProductSettingsLocation
  {
    /// <summary>The user's settings folder of the given kind, made when missing.</summary>
    FileSystemPath GetUserSettingsDir(HostFolderLifetime lifetime, ApplicationHostDetails details);
  }
}
