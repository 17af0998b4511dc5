/*
 * Runs the selected tests with the provider under the "Debug" key; the concrete action adds
 * nothing, and SetBreakpointAndDebugSelectedTestsAction also derives from the shared base.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using static JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [Action("PopupTestsViewer.DebugSelected", null, Icon = typeof(Debug))]
  public class DebugSelectedTestsAction : DebugSelectedTestsActionBase
  {
  }

  public abstract class DebugSelectedTestsActionBase : RunSelectedTestsActionBase
  {
    protected override IHostProviderDescriptor GetHostProviderDescriptor()
    {
      return UnitTestHost.Instance.GetProviderDescriptor("Debug");
    }
  }
}
