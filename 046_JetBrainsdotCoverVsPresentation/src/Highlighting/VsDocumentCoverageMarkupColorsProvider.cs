/*
 * Resolves a highlighter id to the background color of its registered, customized attributes, and
 * keeps the unfaded color in a cache. When the dark-theme flag or the highlighter customization
 * changes, the cache is emptied and ColorsChanged fires. Marker presentations repaint on that
 * signal, and their next GetColor call reloads fresh colors.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util.Colors;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting;

/// <summary>
/// Cache for VS colors needed for coverage markers. Colors are based on highlighters used by dotCover.
/// Cache is not related to theme, so should be clean-up on any theme change.
/// </summary>
[SolutionComponent]
internal class VsDocumentCoverageMarkupColorsProvider : IVsDocumentCoverageMarkupColorsProvider
{
  private readonly IHighlighterCustomization myHighlighterCustomization;
  private readonly IProperty<bool> myIsDarkTheme;
  private readonly IDictionary<string, System.Windows.Media.Color> myColorsCache;

  public VsDocumentCoverageMarkupColorsProvider(Lifetime lifetime, IHighlighterCustomization highlighterCustomization, IColorThemeManager colorThemeManager)
  {
    myHighlighterCustomization = highlighterCustomization;
    myColorsCache = new Dictionary<string, System.Windows.Media.Color>();
    ColorsChanged = new SimpleSignal(lifetime, "VsDocumentCoverageMarkupColorsProvider.ColorsChanged");

    // The dark-theme property both triggers a cache reset and decides the fade strength in
    // GetColor.
    myIsDarkTheme = colorThemeManager.IsDarkTheme(lifetime);
    myIsDarkTheme.Change.Advise_NoAcknowledgement(lifetime, OnColorsChanged);

    myHighlighterCustomization.CustomizationChanged.Advise(lifetime, OnColorsChanged);
  }

  private void OnColorsChanged()
  {
    // Clearing before firing means handlers that call GetColor during the signal see the new
    // colors, not stale cached ones.
    myColorsCache.Clear();
    ColorsChanged.Fire();
  }

  public System.Windows.Media.Color GetColor(string highlighterId, bool fade = false)
  {
    if (!myColorsCache.TryGetValue(highlighterId, out var result))
    {
      var attributes = myHighlighterCustomization.GetCustomizedRegisteredHighlighterAttributes(highlighterId);
      result = attributes.BackgroundColor.ToAvalonColor();
      // Only the unfaded color is cached, so the fade is applied on every call and follows the
      // current theme.
      myColorsCache.Add(highlighterId, result);
    }

    if (!fade) return result;

    // Passes 0.2 to the opacity adjustment on a dark theme and 0.4 otherwise.
    return result.Adjust().Opacity(myIsDarkTheme.Value ? 0.2 : 0.4);
  }

  public ISimpleSignal ColorsChanged { get; }
}
