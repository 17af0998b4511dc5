// Stand-in for Visual Studio's fonts and colours as the highlighters' customization (the host, not rebuilt): no colour is
// customized here, so each highlighter's attributes have none, and they never change.
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.DocumentMarkup.VisualStudio
{
  [ShellComponent]
  public sealed class VsHighlighterCustomization : IHighlighterCustomization
  {
    public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(string highlighterId) => new CustomizedHighlighterAttributes();

    public CustomizedHighlighterAttributes GetCustomizedRegisteredHighlighterAttributes(JetBrains.Util.Maths.OWORD highlighterIdHash) =>
      new CustomizedHighlighterAttributes();

    public ISimpleSignal CustomizationChanged { get; } = new SimpleSignal("VsHighlighterCustomization.CustomizationChanged");
  }
}
