// Stand-in for the live templates engine's list of a quick list's templates (an engine, not rebuilt): its references,
// one for each template.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists
{
  public class QuickList
  {
    private readonly List<TemplateReference> myReferences;

    public QuickList(List<TemplateReference> references) => myReferences = references;

    public bool Contains(TemplateReference reference) => myReferences.Any(stored => stored.UID == reference.UID);

    public void Add(Template template)
    {
      if (!Contains(new TemplateReference(template)))
        myReferences.Add(new TemplateReference(template));
    }
  }
}
