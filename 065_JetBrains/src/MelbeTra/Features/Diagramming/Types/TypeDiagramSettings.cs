/*
 * Declares a settings key nested under the user interface settings, with one string entry naming
 * the grouping used by type diagrams.
 */
using System;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Utils;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{ 
  [SettingsKey(typeof(UserInterfaceSettings), "Type diagram settings")]
  public class TypeDiagramSettings
  {
    [SettingsEntry("", "GroupingId")]
    public string GroupingName = null;
  }
}
