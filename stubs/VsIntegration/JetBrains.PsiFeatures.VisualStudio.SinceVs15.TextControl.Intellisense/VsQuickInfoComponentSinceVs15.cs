// Stand-in for the IDE integration's quick info component for Visual Studio 2017 (a base layer, not rebuilt): of the
// items of Visual Studio's quick info session, its own quick info is dropped where the product gives quick info (a
// provider of content registered), its squiggle tips (errors) stay; the items are traced.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Text.Adornments;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs15.TextControl.Intellisense
{
  public class VsQuickInfoComponentSinceVs15
  {
    protected static readonly ILogger ourLogger = Logger.GetLogger<VsQuickInfoComponentSinceVs15>();

    private readonly IEnumerable<IQuickInfoContentProvider> myProviders;

    public VsQuickInfoComponentSinceVs15(Lifetime lifetime, ISettingsStore settingsStore, IDocumentMarkupManager documentMarkupManager,
      IShellLocks locks, IEnumerable<IQuickInfoContentProvider> providers, ILazy<VsDocumentInSyncMoments> docinsync)
    {
      myProviders = providers;
    }

    /// <summary>Takes out of the session's items Visual Studio's quick info that the product's replaces.</summary>
    public void FilterVsQuickInfoItems(IList<object> sessionItems, string contentType)
    {
      LogVsQuickInfoItems("Before:", sessionItems);
      if (myProviders.Any())
        foreach (var item in sessionItems.ToList())
          if (IsVsQuickInfo(item, contentType) && !IsVsSquiggleTip(item, contentType))
            sessionItems.Remove(item);
      LogVsQuickInfoItems("After:", sessionItems);
    }

    /// <summary>Visual Studio 2017's quick info: its texts.</summary>
    protected virtual bool IsVsQuickInfo(object item, string contentType) => item is string || item is ClassifiedTextElement;

    protected virtual bool IsVsSquiggleTip(object item, string contentType) => false;

    protected virtual void LogVsQuickInfoItems(string prefix, IList<object> sessionItems)
    {
      foreach (var item in sessionItems)
        LogVsQuickInfoItem(prefix, item);
    }

    protected virtual void LogVsQuickInfoItem(string prefix, object item)
    {
      if (ourLogger.IsTraceEnabled())
        ourLogger.Trace($"{prefix} {item}");
    }
  }
}
