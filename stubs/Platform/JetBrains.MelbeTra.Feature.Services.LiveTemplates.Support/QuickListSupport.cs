// Stand-in for the live templates engine's support of a quick list (an engine, not rebuilt): the main point of the
// quick list's scope, and the templates' contexts it takes (those of the main point's kind, by the function given).
using System;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support
{
  public class QuickListSupport
  {
    private readonly Func<ITemplateContext, bool> myAccepts;

    public QuickListSupport(TemplateScopePoint mainPoint, Func<ITemplateContext, bool> accepts)
    {
      MainPoint = mainPoint;
      myAccepts = accepts;
    }

    public TemplateScopePoint MainPoint { get; }

    public bool AcceptTemplateContext(ITemplateContext context) => myAccepts(context);
  }
}
