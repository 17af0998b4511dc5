/*
 * Code-behind for the server settings view bound to RemoteCoverageServerSettingsViewModel; it only
 * loads its markup.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.View
{
  [View]
  public partial class RemoteCoverageServerSettingsView : IView<ViewModel.RemoteCoverageServerSettingsViewModel>
  {
    public RemoteCoverageServerSettingsView()
    {
      InitializeComponent();
    }
  }
}
