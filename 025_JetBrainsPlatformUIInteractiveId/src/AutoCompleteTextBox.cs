using System.Windows.Controls;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>The text box of the list box popup's view: its text is its model's, kept in step both ways while the model
  /// is its data context.</summary>
  public class AutoCompleteTextBox : TextBox
  {
    private LifetimeDefinition myModelLifetime;

    public AutoCompleteTextBox()
    {
      DataContextChanged += (sender, args) =>
      {
        myModelLifetime?.Terminate();
        myModelLifetime = null;
        if (!(args.NewValue is BeTextBox model)) return;
        myModelLifetime = new LifetimeDefinition();
        model.Text.Advise(myModelLifetime.Lifetime, value =>
        {
          if (Text != value) Text = value ?? string.Empty;
        });
      };
      TextChanged += (sender, args) =>
      {
        if (DataContext is BeTextBox model && model.Text.Value != Text) model.Text.Value = Text;
      };
    }
  }
}
