/*
 * Code-behind for a XAML-defined user control; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  /// <summary>
  /// Interaction logic for EnumToComboControl.xaml
  /// </summary>
  public partial class EnumToComboControl : UserControl
  {
    public EnumToComboControl()
    {
      InitializeComponent();
    }
  }
}
