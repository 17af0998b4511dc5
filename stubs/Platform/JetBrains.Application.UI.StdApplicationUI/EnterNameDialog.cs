// Stand-in for the platform's dialog that asks for a name (a platform dialog, not rebuilt): a WinForms form with the
// default name, whose OK is taken only while the name is valid; the name entered, or null when cancelled.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using JetBrains.Application;

namespace JetBrains.Application.UI.StdApplicationUI
{
  [ShellComponent]
  public class EnterNameDialog
  {
    public Task<string> GetNameOrDefault(string title, string defaultName, Func<string, bool> isValid)
    {
      using (var form = new Form {Text = title, StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false})
      {
        var name = new TextBox {Text = defaultName, Dock = DockStyle.Top};
        var ok = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Enabled = isValid(defaultName ?? "")};
        var cancel = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom};
        name.TextChanged += (sender, args) => ok.Enabled = isValid(name.Text);
        form.Controls.Add(name);
        form.Controls.Add(ok);
        form.Controls.Add(cancel);
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        return Task.FromResult(form.ShowDialog() == DialogResult.OK && isValid(name.Text) ? name.Text : null);
      }
    }
  }
}
