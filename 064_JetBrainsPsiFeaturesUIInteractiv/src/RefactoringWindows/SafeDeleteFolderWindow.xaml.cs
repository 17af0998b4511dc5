/*
 * Code-behind for the safe-delete-folder view, registered as a code view for
 * RdSafeDeleteFolderViewModel. Its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Util;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.TextControl;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary>
  /// Interaction logic for SafeDeleteFolder.xaml
  /// </summary>
  [View(ViewKind.Code)]
  public partial class SafeDeleteFolderWindow : UserControl, IView<RdSafeDeleteFolderViewModel>
  {
    public SafeDeleteFolderWindow()
    {
      InitializeComponent();
    }
  }
}
