/*
 * Supplies customized highlighter attributes on the backend by asking Visual Studio through
 * IVsHighlighterCustomization. Both interface entry points reduce to an attribute-id hash, and a
 * result cached by the interop is returned first. Otherwise the interop is called directly. If
 * that call throws, the exception is logged with the attribute id attached, and the registry's
 * default attributes with theming applied are returned, so a failing call still yields attributes.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.Platform.VisualStudio.Util;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Maths;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl
{
  [ShellComponent]
  public class HighlighterCustomizationBackend : HighlighterCustomization, IHighlighterCustomization
  {
    private readonly IVsHighlighterCustomization myInterop;

    public HighlighterCustomizationBackend(Lifetime lifetime,
      [NotNull] ILazy<IHighlightingAttributeRegistry> highlightingAttributeRegistry,
      [NotNull] ITheming theming,
      IVsHighlighterCustomization interop) : base(lifetime, highlightingAttributeRegistry, theming)
    {
      myInterop = interop;
    }

    private static readonly ILogger ourLog = Logger.GetLogger<HighlighterCustomizationBackend>();


    CustomizedHighlighterAttributes IHighlighterCustomization.GetCustomizedRegisteredHighlighterAttributes(
      string highlighterAttributeId)
    {
      // The id string is passed along so that the error path need not look it up again from the
      // hash.
      return GetCustomization(HighlighterAttributeIdHash.GetAttributeIdHashCode(highlighterAttributeId),
        highlighterAttributeId);
    }

    CustomizedHighlighterAttributes IHighlighterCustomization.GetCustomizedRegisteredHighlighterAttributes(
      OWORD highlighterAttributeIdHash)
    {
      return GetCustomization(highlighterAttributeIdHash);
    }

    [NotNull]
    private CustomizedHighlighterAttributes GetCustomization(OWORD highlighterAttributeIdHash,
      [CanBeNull] string attributeId = null)
    {
      // The cache belongs to the interop; a hit skips the interop call entirely.
      if (myInterop.Cache.TryGetValue(highlighterAttributeIdHash, out var result))
        return result;
      try
      {
        return myInterop.GetCustomizedRegisteredHighlighterAttributes(highlighterAttributeIdHash);
      }
      catch (Exception e)
      {
        // Only the hash overload arrives without an id. The id is then resolved from the registry,
        // both for the log entry and for the fallback lookup.
        if (attributeId == null)
          attributeId = myHighlightingAttributeRegistry.Value.GetAttributeIdByHashCode(highlighterAttributeIdHash);
        e.AddDataUnsafe("attributeId", attributeId);
        ourLog.LogException(e);
        // The fallback uses the registered default attributes with the current theme applied.
        return HighlighterCustomizationUtil.ApplyTheming(myTheming,
          myHighlightingAttributeRegistry.Value.GetAttributes(attributeId));
      }
    }
  }
}
