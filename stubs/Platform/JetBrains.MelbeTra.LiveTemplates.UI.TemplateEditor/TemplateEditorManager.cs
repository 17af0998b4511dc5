// Stand-in for the live templates engine's template editor (an engine's UI, not rebuilt): it opens a template in the
// editor, where the user's changes are saved to the settings layer; here the template is saved to the layer as opened.
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.LiveTemplates.UI.TemplateEditor
{
  public class TemplateEditorManager
  {
    public static TemplateEditorManager Instance { get; } = new TemplateEditorManager();

    /// <summary>The template the editor shows last.</summary>
    public Template EditedTemplate { get; private set; }

    public void CreateTemplate(Template template, IContextBoundSettingsStore store) => EditTemplate(template, store);

    public void EditTemplate(Template template, IContextBoundSettingsStore store)
    {
      EditedTemplate = template;
      StoredTemplatesProvider.Instance.AddReplaceTemplate(store, template);
    }
  }
}
