/*
 * Code-behind for the view of RemoteCoverageInfoViewModel, marked with the View attribute; its
 * constructor only loads the markup, so the behaviour lives in the view model.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.View
{
  [View]
  public partial class RemoteCoverageInfoView : IView<RemoteCoverageInfoViewModel>
  {
    public RemoteCoverageInfoView()
    {
      InitializeComponent();
    }
  }
}
