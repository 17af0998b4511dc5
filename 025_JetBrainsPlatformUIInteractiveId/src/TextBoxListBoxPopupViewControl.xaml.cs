/*
 * Sets up a text-box popup view: once the control has loaded, it registers its name, starts
 * validation on the text box from the data context and the box's starting border brush, then
 * selects all of the text.
 */
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using JetBrains.Application.UI.Automation;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Threading;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>
  /// Interaction logic for TextBoxListBoxPopupViewControl.xaml
  /// </summary>
  public partial class TextBoxListBoxPopupViewControl : IView<BeTextBox>
  {
    public TextBoxListBoxPopupViewControl()
    {
      InitializeComponent();
      Loaded += (sender, args) =>
                {
                  this.RegisterName();

                  // Read before validation starts, so the brush passed on is the box's unchanged
                  // starting border.
                  Brush defaultBrush = myTextBox.BorderBrush;

                  // Gives null when the DataContext is some other type, and that null is passed on
                  // as it is.
                  var beControlWithValidation = DataContext as BeControlWithValidation;

                  this.InitValidation(beControlWithValidation, defaultBrush, myTextBox);

                  myTextBox.SelectAll();
                };
    }
  }
}
