/*
 * Persists the grouping name chosen for type diagrams as one entry under the user-interface
 * settings key.
 */
using JetBrains.Application.Settings;
using JetBrains.UI;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  [SettingsKey(typeof (UserInterfaceSettings), "Type diagram settings")]
  public class TypeDiagramSettings
  {
    [SettingsEntry("", "GroupingId")]
    public string GroupingName;
  }
}
