// The part's quick list view, written from its caller (the template chooser): a quick list with its support, shown in
// the list of quick lists by its main scope point.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.SurroundTemplates
{
  public class SupportedQuickList
  {
    public SupportedQuickList(QuickListSupport quickListSupport, QuickList quickList)
    {
      QuickListSupport = quickListSupport;
      QuickList = quickList;
    }

    public QuickListSupport QuickListSupport { get; }

    public QuickList QuickList { get; }

    public TemplateScopePoint MainPoint => QuickListSupport.MainPoint;

    public override string ToString() => MainPoint.ToString();
  }
}
