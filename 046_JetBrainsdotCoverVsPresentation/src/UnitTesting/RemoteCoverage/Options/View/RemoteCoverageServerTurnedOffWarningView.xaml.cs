/*
 * Code-behind for the warning shown when the active Remote Coverage Server would be dropped; its
 * constructor only loads the markup.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.View
{
  [View]
  public partial class RemoteCoverageServerTurnedOffWarningView : IView<RemoteCoverageServerTurnedOffWarningViewModel>
  {
    public RemoteCoverageServerTurnedOffWarningView()
    {
      InitializeComponent();
    }
  }
}
