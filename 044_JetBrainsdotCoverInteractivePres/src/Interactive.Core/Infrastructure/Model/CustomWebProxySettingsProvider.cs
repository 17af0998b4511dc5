using JetBrains.Application;
using JetBrains.dotCover.Interactive.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Interactive.Core.Infrastructure.Model
{
  /// <summary>
  /// The web proxy settings handed to the workspace with each HTML report: the default ones, which the shell keeps no
  /// others of.
  /// </summary>
  [ShellComponent]
  public class CustomWebProxySettingsProvider : ICustomWebProxySettingsProvider
  {
    public CustomWebProxySettings GetSettings()
    {
      return new CustomWebProxySettings();
    }
  }
}
