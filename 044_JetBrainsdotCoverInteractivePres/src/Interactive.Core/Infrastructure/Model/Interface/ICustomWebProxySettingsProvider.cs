using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Interactive.Core.Infrastructure.Model.Interface
{
  /// <summary>
  /// The web proxy settings that the user set, handed to the workspace with each HTML report.
  /// </summary>
  public interface ICustomWebProxySettingsProvider
  {
    CustomWebProxySettings GetSettings();
  }
}
