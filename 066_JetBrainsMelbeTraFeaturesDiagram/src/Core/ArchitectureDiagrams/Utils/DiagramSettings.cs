/*
 * Stored user interface settings for the architecture view. The grouping index defaults to 1, and
 * drag-and-drop and coupling calculation are both on by default.
 */
using JetBrains.Application.Settings;
using JetBrains.UI;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils
{
  [SettingsKey(typeof(UserInterfaceSettings), "Architecture view settings")] 
  public class DiagramSettings
  {
    [SettingsEntry(1, "Group by")] 
    public int GroupingIndex;

    [SettingsEntry(true, "Allow Drag-ndrop")] 
    public bool AllowDragNDrop;

    [SettingsEntry(true, "Coupling Calculation is Turned On")]
    public bool CouplingCalculationTurnedOn;
  }
}
