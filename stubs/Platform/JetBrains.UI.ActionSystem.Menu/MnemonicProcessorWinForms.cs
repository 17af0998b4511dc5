// Stand-in for the platform's mnemonics of WinForms controls: each control without a mnemonic gets the first letter of
// its text that no other control of the group takes.
using System.Collections.Generic;
using System.Windows.Forms;

namespace JetBrains.UI.ActionSystem.Menu
{
  public class MnemonicProcessorWinForms
  {
    public void UpdateMnemonics(Control owner, Control.ControlCollection controls)
    {
      var taken = new HashSet<char>();
      foreach (Control control in controls)
      {
        var index = control.Text.IndexOf('&');
        if (index >= 0 && index + 1 < control.Text.Length)
          taken.Add(char.ToUpperInvariant(control.Text[index + 1]));
      }
      foreach (Control control in controls)
      {
        var text = control.Text;
        if (text.IndexOf('&') >= 0)
          continue;
        for (var i = 0; i < text.Length; i++)
        {
          if (char.IsLetterOrDigit(text[i]) && taken.Add(char.ToUpperInvariant(text[i])))
          {
            control.Text = text.Insert(i, "&");
            break;
          }
        }
      }
    }
  }
}
