// Stand-in for the live templates engine's store of templates and quick lists (an engine, not rebuilt): the templates
// and quick lists of each settings layer, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings
{
  public class StoredTemplatesProvider
  {
    private readonly Dictionary<IContextBoundSettingsStore, List<Template>> myTemplates = new Dictionary<IContextBoundSettingsStore, List<Template>>();
    private readonly Dictionary<Tuple<IContextBoundSettingsStore, Guid>, QuickListEx> myQuickLists = new Dictionary<Tuple<IContextBoundSettingsStore, Guid>, QuickListEx>();

    public static StoredTemplatesProvider Instance { get; } = new StoredTemplatesProvider();

    /// <summary>Told after the templates or quick lists of a layer change.</summary>
    public event Action Changed;

    /// <summary>The templates stored in the layer.</summary>
    public IEnumerable<Template> EnumerateTemplates(IContextBoundSettingsStore store) =>
      myTemplates.TryGetValue(store, out var templates) ? templates.ToList() : Enumerable.Empty<Template>();

    /// <summary>Stores the template in the layer, in place of the one of its id.</summary>
    public void AddReplaceTemplate(IContextBoundSettingsStore store, Template template)
    {
      if (!myTemplates.TryGetValue(store, out var templates))
        myTemplates[store] = templates = new List<Template>();
      templates.RemoveAll(stored => stored.UID == template.UID);
      templates.Add(template);
      Changed?.Invoke();
    }

    /// <summary>A read-only (predefined) template is not deleted.</summary>
    public bool ConfirmTemplateDelete(Template template) => !template.IsReadOnly;

    public void DeleteTemplate(Template template, IContextBoundSettingsStore store)
    {
      if (myTemplates.TryGetValue(store, out var templates))
        templates.RemoveAll(stored => stored.UID == template.UID);
      Changed?.Invoke();
    }

    /// <summary>The quick list of the id in the layer, made empty on first use.</summary>
    public QuickListEx LoadQuickList(IContextBoundSettingsStore store, Guid quickListUid)
    {
      var key = Tuple.Create(store, quickListUid);
      if (!myQuickLists.TryGetValue(key, out var quickList))
        myQuickLists[key] = quickList = new QuickListEx(quickListUid, this);
      return quickList.Clone();
    }

    /// <summary>Writes the templates to an XML file, each with its id, texts, kinds and categories.</summary>
    public void ExportTemplates(IEnumerable<Template> templates, string path) =>
      new XElement("Templates", templates.Select(template => new XElement("Template",
        new XAttribute("uid", template.UID), new XAttribute("shortcut", template.Shortcut ?? ""),
        new XAttribute("description", template.Description ?? ""), new XAttribute("text", template.Text ?? ""),
        new XAttribute("reformat", template.Reformat), new XAttribute("shortenQualifiedReferences", template.ShortenQualifiedReferences),
        template.Applicability.Select(applicability => new XElement("Applicability", applicability)),
        template.Categories.Select(category => new XElement("Category", category))))).Save(path);

    /// <summary>The templates of an XML file that ExportTemplates wrote, under their ids.</summary>
    public IList<Template> ImportTemplates(string path) =>
      XElement.Load(path).Elements("Template").Select(element =>
      {
        var template = new Template((string) element.Attribute("shortcut"), (string) element.Attribute("description"),
          (string) element.Attribute("text"), (bool) element.Attribute("reformat"), (bool) element.Attribute("shortenQualifiedReferences"), false,
          element.Elements("Applicability").Select(applicability => (TemplateApplicability) Enum.Parse(typeof(TemplateApplicability), applicability.Value)).ToArray());
        template.UID = (Guid) element.Attribute("uid");
        foreach (var category in element.Elements("Category"))
          template.Categories.Add(category.Value);
        return template;
      }).ToList();

    internal void SaveQuickList(IContextBoundSettingsStore store, QuickListEx quickList)
    {
      myQuickLists[Tuple.Create(store, quickList.UID)] = quickList.Clone();
      Changed?.Invoke();
    }
  }
}
