// The part's template editor, written from its callers (the new, clone and edit template actions): it opens a template
// in an editor window of its shortcut, description and text; saving writes them into the template and the template
// into the settings layer that it was opened with.
using System.Windows.Forms;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.LiveTemplates.UI.TemplateEditor
{
  public class TemplateEditorManager
  {
    public static TemplateEditorManager Instance { get; } = new TemplateEditorManager();

    public void CreateTemplate(Template template, IContextBoundSettingsStore store) => EditTemplate(template, store);

    public void EditTemplate(Template template, IContextBoundSettingsStore store)
    {
      var form = new Form {Text = "Template " + template.Shortcut, Width = 600, Height = 400};
      var text = new TextBox {Name = "Text", Text = template.Text, Multiline = true, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill};
      var description = new TextBox {Name = "Description", Text = template.Description, Dock = DockStyle.Top};
      var shortcut = new TextBox {Name = "Shortcut", Text = template.Shortcut, Dock = DockStyle.Top};
      var save = new Button {Name = "Save", Text = "Save", Dock = DockStyle.Bottom};
      save.Click += (sender, args) =>
      {
        template.Shortcut = shortcut.Text;
        template.Description = description.Text;
        template.Text = text.Text;
        form.Text = "Template " + template.Shortcut;
        StoredTemplatesProvider.Instance.AddReplaceTemplate(store, template);
      };
      form.Controls.AddRange(new Control[] {text, description, shortcut, save});
      form.Show();
    }
  }
}
