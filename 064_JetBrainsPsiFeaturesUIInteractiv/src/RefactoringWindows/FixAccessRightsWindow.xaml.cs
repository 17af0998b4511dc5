/*
 * Code-behind for the view marked for RdFixAccessRightsViewModel; its constructor only builds the
 * component tree from markup, and the view model type comes from the IView interface.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;
using JetBrains.Util.Extension;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  [View]
  public partial class FixAccessRightsWindow : IView<RdFixAccessRightsViewModel>
  {
    public FixAccessRightsWindow()
    {
      InitializeComponent();
    }
  }
}
