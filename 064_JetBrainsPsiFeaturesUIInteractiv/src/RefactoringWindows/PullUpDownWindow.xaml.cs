/*
 * Code-behind for the move up/down refactoring view, registered as a code view for
 * RdMoveUpDownViewModel. Its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary>
  /// Interaction logic for PullUpDownWindow.xaml
  /// </summary>
  [View(ViewKind.Code)]
  public partial class PullUpDownWindow : UserControl, IView<RdMoveUpDownViewModel>
  {
    public PullUpDownWindow()
    {
      InitializeComponent();
    }
  }
}
