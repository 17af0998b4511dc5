// Stand-in for the live templates engine's data of a template being built (an engine, not rebuilt): the builder's
// result and the fields chosen to stay (all at first).
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder;

namespace JetBrains.MelbeTra.LiveTemplates.TemplateBuilder
{
  public class TemplateBuildingData
  {
    private readonly HashSet<TemplateField> myUnselected = new HashSet<TemplateField>();

    public TemplateBuildingData(TemplateBuilderResult templateBuilderResult) => TemplateBuilderResult = templateBuilderResult;

    public TemplateBuilderResult TemplateBuilderResult { get; }

    public bool IsSelected(TemplateField field) => !myUnselected.Contains(field);

    public void SetSelected(TemplateField field, bool selected)
    {
      if (selected)
        myUnselected.Remove(field);
      else
        myUnselected.Add(field);
    }
  }
}
