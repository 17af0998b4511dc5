// Stand-in for the live templates engine's quick list with its support (an engine, not rebuilt), as a list of choices
// shows it.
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
