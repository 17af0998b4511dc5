// Stand-in for the completion engine's layouters of the lookup and parameter info popups of each text control (the host
// places the popups): a lookup's layouter holds its anchor.
using System.Runtime.CompilerServices;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  [SolutionComponent]
  public class LookupAndParameterInfoLayoutersManager
  {
    private readonly ConditionalWeakTable<ITextControl, TextControlLayouters> myLayouters = new ConditionalWeakTable<ITextControl, TextControlLayouters>();

    public Layouters TextControls => new Layouters(this);

    public readonly struct Layouters
    {
      private readonly LookupAndParameterInfoLayoutersManager myManager;

      public Layouters(LookupAndParameterInfoLayoutersManager manager)
      {
        myManager = manager;
      }

      public TextControlLayouters this[ITextControl textControl] => myManager.myLayouters.GetValue(textControl, _ => new TextControlLayouters());
    }

    public sealed class TextControlLayouters
    {
      public IPopupLayouter CreateLookupLayouter(Lifetime lifetime, IPopupAnchor anchor) => new AnchoredLayouter(anchor);
    }

    private sealed class AnchoredLayouter : IPopupLayouter
    {
      public AnchoredLayouter(IPopupAnchor anchor)
      {
        Anchor = anchor;
      }

      public IPopupAnchor Anchor { get; }
    }
  }
}
