/*
 * Toggles coupling analysis on the architecture diagram through the descriptor's
 * CouplingCalculationEnabled flag. Update mirrors the flag into the checked state and into a label
 * naming the state a click will switch to. Execute inverts the flag.
 */
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Turn On Code Metrics", Id = 2522, Icon = typeof(DiagrammingThemedIcons.MetricDisplay))]
  public class CouplingCalculationEnabledAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var architectureGraph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      // Returning false leaves the toggle unavailable when the context holds no architecture
      // diagram.
      if (architectureGraph == null)
        return false;

      // Example: with the flag true, the item is checked and reads "Turn Coupling Analysis Off";
      // with it false, the item is unchecked and reads "Turn Coupling Analysis On".
      var turnedOn = architectureGraph.CouplingCalculationEnabled ? "Off" : "On";
      presentation.Checked = architectureGraph.CouplingCalculationEnabled;
      presentation.Text = string.Format("Turn Coupling Analysis {0}", turnedOn);
      return true;
    }

  public void Execute(IDataContext context)
    {
      var architectureGraph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (architectureGraph == null)
        return;

      architectureGraph.CouplingCalculationEnabled = !architectureGraph.CouplingCalculationEnabled;
    }
  }
}
