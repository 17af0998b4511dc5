// Stand-in for the live templates engine's reference of a quick list to a template (an engine, not rebuilt).
using System;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists
{
  public class TemplateReference
  {
    public TemplateReference(Guid uid)
    {
      UID = uid;
    }

    /// <summary>The reference to the template.</summary>
    public TemplateReference(JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates.Template template) : this(template.UID)
    {
    }

    public Guid UID { get; }
  }
}
