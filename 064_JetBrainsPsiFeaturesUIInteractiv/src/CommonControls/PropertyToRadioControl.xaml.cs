/*
 * Code-behind that keeps a group of radio buttons so that the checked one follows keyboard focus.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Util;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  /// <summary>
  /// Interaction logic for PropertyToRadioControl.xaml
  /// </summary>
  public partial class PropertyToRadioControl : UserControl
  {
    public PropertyToRadioControl()
    {
      InitializeComponent();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      var radioButtons = RadioButtonGrid.Children.OfType<RadioButton>().AsList();
      
      if(e.Key == Key.Up || e.Key == Key.Down)
        foreach (var radioButton in radioButtons)
        {
          // Up or Down makes the button holding keyboard focus at that moment the only checked
          // one. OnFocus then checks whichever button receives focus, so arrow navigation selects
          // as it moves.
          radioButton.IsChecked = radioButton.IsKeyboardFocused;
        }
    }

    private void OnFocus(object sender, RoutedEventArgs e)
    {
      if (sender is RadioButton radioButton)
        radioButton.IsChecked = true;
    }
  }
}
