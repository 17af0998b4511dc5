// Stand-in for the localization engine's form that edits a resource's value (an engine, not rebuilt): the value in a
// text box, written back on OK.
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Progress;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.I18n.Services.Actions
{
  public class ResourceEditorForm : Form
  {
    public ResourceEditorForm(IResourceItemDeclaredElement element, IWindowBranding branding, UITaskExecutor taskExecutor)
    {
      Text = branding.MakeWindowCaption("Edit " + element.ShortName);
      var valueBox = new TextBox {Text = element.Value, Multiline = true, Dock = DockStyle.Fill};
      var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
      Controls.Add(valueBox);
      Controls.Add(okButton);
      AcceptButton = okButton;
      FormClosed += (sender, args) =>
      {
        if (DialogResult == DialogResult.OK)
          element.Value = valueBox.Text;
      };
    }
  }
}
