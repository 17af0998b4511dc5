using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Interactive.Core.Settings.Model.Interface
{
  /// <summary>
  /// The settings of the workspace's views; the keys of the views' features are nested in it.
  /// </summary>
  [SettingsKey(typeof(Missing), "Workspace view settings")]
  public class WorkspaceViewSettings
  {
  }
}
