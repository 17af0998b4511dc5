// Stand-in for the live templates engine's quick list (an engine, not rebuilt): the references to the templates it
// offers first, loaded from and saved to a settings layer through the store of templates.
using System;
using System.Collections.Generic;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists
{
  public class QuickListEx
  {
    private readonly StoredTemplatesProvider myProvider;

    internal QuickListEx(Guid uid, StoredTemplatesProvider provider)
    {
      UID = uid;
      myProvider = provider;
    }

    public Guid UID { get; }

    public List<TemplateReference> TemplateReferences { get; } = new List<TemplateReference>();

    /// <summary>The list of the templates, over the references.</summary>
    public QuickList QuickList => new QuickList(TemplateReferences);

    public void SaveToStore(IContextBoundSettingsStore store) => myProvider.SaveQuickList(store, this);

    internal QuickListEx Clone()
    {
      var clone = new QuickListEx(UID, myProvider);
      clone.TemplateReferences.AddRange(TemplateReferences);
      return clone;
    }
  }
}
