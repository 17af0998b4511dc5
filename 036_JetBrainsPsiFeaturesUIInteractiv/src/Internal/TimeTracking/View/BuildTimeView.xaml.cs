/*
 * Code-behind for the WPF user control bound to BuildTimeViewModel; its constructor only loads the
 * XAML-defined content.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.View
{
  [Application.UI.Automation.View]
  public partial class BuildTimeView : UserControl, IView<BuildTimeViewModel>
  {
    /// <summary>
    /// Silences the named inspection for this constructor.
    /// </summary>
    [SuppressMessage("MelbeTra", "RedundantExtendsListEntry")]
    public BuildTimeView()
    {
      InitializeComponent();
    }
  }
}
