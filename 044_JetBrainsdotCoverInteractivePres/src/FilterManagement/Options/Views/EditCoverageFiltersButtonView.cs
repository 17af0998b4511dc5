/*
 * WPF user control that presents an EditCoverageFiltersButtonViewModel. Its layout comes from the
 * markup loaded by InitializeComponent in the constructor.
 */
using System.Windows.Controls;

using JetBrains.Application.UI.Automation;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options.ViewModels;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options.Views
{
  [View]
  public partial class EditCoverageFiltersButtonView : UserControl, IView<EditCoverageFiltersButtonViewModel>
  {
    public EditCoverageFiltersButtonView()
    {
      InitializeComponent();
    }
  }
}
