// Stand-in for the live templates engine's field that its builder found in a new template's text (an engine, not
// rebuilt): its name and the changes of the text that make it.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder
{
  public class TemplateField
  {
    public TemplateField(string name, IList<TextChangeBase> changes)
    {
      Name = name;
      Changes = changes;
    }

    public string Name { get; }

    public IList<TextChangeBase> Changes { get; }

    public override string ToString() => Name;
  }
}
