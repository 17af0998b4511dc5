// The part's read-only text editor of a template's text, written from its callers (the templates explorer's preview
// and the fields dialog): a text box that shows the template's text in the theme's colours.
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.LiveTemplates.UI
{
  public class TemplateTextEditor : TextBox
  {
    private Template myTemplate;

    public TemplateTextEditor(WindowFrame windowFrame, IUIApplication application, TextControlHostedIn hostedIn)
    {
      Multiline = true;
      ReadOnly = true;
    }

    public Template Template
    {
      get => myTemplate;
      set
      {
        myTemplate = value;
        Text = value?.Text ?? "";
      }
    }

    public void ApplyColorTheme(ColorTheme theme)
    {
      if (theme.Colors.TryGetValue("Editor.Background", out var background))
        BackColor = background;
    }
  }
}
