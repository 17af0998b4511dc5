// Stand-in for the live templates engine's result of building a template from a selection (an engine, not rebuilt):
// the template, the fields found in its text and the contexts it may be offered in.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder
{
  public class TemplateBuilderResult
  {
    public TemplateBuilderResult(Template template, IList<TemplateField> fields, IList<ITemplateContext> contextCandidates)
    {
      Template = template;
      Fields = fields;
      ContextCandidates = contextCandidates;
    }

    public Template Template { get; }

    public IList<TemplateField> Fields { get; }

    public IList<ITemplateContext> ContextCandidates { get; }
  }
}
