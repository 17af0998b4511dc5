// Stand-in for the platform's base of the highlighters' customization: the registry of highlighting attributes and the
// theme that its attributes are customized in, and the signal that the customization changed.
using JetBrains.Application.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl.DocumentMarkup
{
  public abstract class HighlighterCustomization
  {
    protected readonly ILazy<IHighlightingAttributeRegistry> myHighlightingAttributeRegistry;
    protected readonly ITheming myTheming;

    protected HighlighterCustomization(Lifetime lifetime, ILazy<IHighlightingAttributeRegistry> highlightingAttributeRegistry,
      ITheming theming)
    {
      myHighlightingAttributeRegistry = highlightingAttributeRegistry;
      myTheming = theming;
    }

    public ISimpleSignal CustomizationChanged { get; } = new SimpleSignal("HighlighterCustomization.CustomizationChanged");
  }
}
