// Stand-in for the platform's WinForms dialog that asks for one line of text: the value, accepted only while the
// validator finds no error in it.
using System;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;

namespace JetBrains.UI.Controls.Dialogs
{
  /// <summary>
  /// Closing with OK runs the validator on the text; a string it gives is shown and cancels the
  /// close.
  /// </summary>
  public class PromptWinForm : Form
  {
    private readonly TextBox myTextBox;
    private readonly Func<string, string> myValidator;

    public PromptWinForm(IWin32Window owner, string title, string prompt, string initialValue, Func<string, string> validator,
      IWindowsHookManager windowsHookManager, FormValidators formValidators, IUIApplication application)
    {
      Text = title;
      myValidator = validator;
      myTextBox = new TextBox {Text = initialValue, Dock = DockStyle.Top};
      var ok = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
      Controls.Add(myTextBox);
      Controls.Add(new Label {Text = prompt, Dock = DockStyle.Top});
      Controls.Add(ok);
      AcceptButton = ok;
    }

    public string Value => myTextBox.Text;

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      if (DialogResult == DialogResult.OK && myValidator?.Invoke(Value) is string error)
      {
        MessageBox.Show(this, error, Text);
        e.Cancel = true;
      }
    }
  }
}
