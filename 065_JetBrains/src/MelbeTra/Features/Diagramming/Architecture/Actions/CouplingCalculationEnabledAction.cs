/*
 * Checkable action that toggles CouplingCalculationEnabled on the current architecture diagram.
 * Update shows the action only when the descriptor is an ArchitectureGraphDescriptor and mirrors
 * the flag in its check mark and caption. Execute flips the flag on the same descriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("Turn On Code Metrics", Icon = typeof(DiagrammingThemedIcons.MetricDisplay), Id = 2522)]
  public class CouplingCalculationEnabledAction : ICheckableAction {
    public bool Update(IDataContext context, CheckedActionPresentation presentation) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor != null) {
        // The caption names the state a click switches to, replacing the attribute's title. With
        // the flag true, the item is checked and reads "Turn Coupling Analysis Off"; with it
        // false, it is unchecked and reads "Turn Coupling Analysis On".
        string state = archGraphDescriptor.CouplingCalculationEnabled ? "Off" : "On";
        presentation.Checked = archGraphDescriptor.CouplingCalculationEnabled;
        presentation.Text = string.Format("Turn Coupling Analysis {0}", state);

        return true;
      }

      return false;
    }

    public void Execute(IDataContext context) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;
      // The next Update reads the same property, so check mark and caption follow this flip.
      archGraphDescriptor.CouplingCalculationEnabled = !archGraphDescriptor.CouplingCalculationEnabled;
    }
  }
}
