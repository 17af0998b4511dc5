// Stand-in for the platform's search box: Search fires as its text changes; text typed while the element it listens on
// has the keyboard goes into the box; with AutoHide it is hidden while it is empty.
using System;
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Controls.Misc
{
  public class SearchTextBox : TextBox
  {
    private UIElement myListenKeyboardOn;
    private bool myAutoHide;

    public SearchTextBox()
    {
      TextChanged += (sender, args) =>
      {
        UpdateVisibility();
        Search?.Invoke(this, EventArgs.Empty);
      };
    }

    public event EventHandler Search;

    public bool AutoHide
    {
      get => myAutoHide;
      set
      {
        myAutoHide = value;
        UpdateVisibility();
      }
    }

    public UIElement ListenKeyboardOn
    {
      get => myListenKeyboardOn;
      set
      {
        if (myListenKeyboardOn != null)
          myListenKeyboardOn.TextInput -= OnListenedTextInput;
        myListenKeyboardOn = value;
        if (value != null)
          value.TextInput += OnListenedTextInput;
      }
    }

    private void OnListenedTextInput(object sender, System.Windows.Input.TextCompositionEventArgs args)
    {
      Text += args.Text;
      CaretIndex = Text.Length;
      args.Handled = true;
    }

    private void UpdateVisibility() => Visibility = myAutoHide && string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible;
  }
}
