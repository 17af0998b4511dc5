// Stand-in for the platform's customization of highlighters by the user (the IDE's fonts and colours).
using JetBrains.DataFlow;

namespace JetBrains.TextControl.DocumentMarkup
{
  public interface IHighlighterCustomization
  {
    /// <summary>The attributes of the highlighter registered under the id, as the user customized them.</summary>
    CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(string highlighterId);

    /// <summary>The same, for the highlighter whose id hashes to the value.</summary>
    CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(JetBrains.Util.Maths.OWORD highlighterIdHash);

    /// <summary>Fired after the user changes the customization.</summary>
    ISimpleSignal CustomizationChanged { get; }
  }
}
