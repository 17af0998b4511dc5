// Stand-in for the language engine's view model of the bulb's popup hint (an engine, not rebuilt): its text and icon,
// its place and anchoring, and the execution of the bulb, fired first on OnBeforeExecute; it lives as its definition.
using System;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class PopupIndicatorViewModel : AAutomation
  {
    private readonly Action myExecute;

    public PopupIndicatorViewModel(LifetimeDefinition lifetimeDefinition, BulbIndicatorContext indicatorContext, string text, IconId iconId, Action execute)
    {
      LifetimeDefinition = lifetimeDefinition;
      IndicatorContext = indicatorContext;
      Text = text;
      IconId = iconId;
      myExecute = execute;
    }

    public LifetimeDefinition LifetimeDefinition { get; }

    public BulbIndicatorContext IndicatorContext { get; }

    public string Text { get; }

    public IconId IconId { get; }

    public Anchoring2D PopupAnchorings => Anchoring2D.AnchorBottomOrTop;

    public SimpleSignal OnBeforeExecute { get; } = new SimpleSignal("PopupIndicatorViewModel.OnBeforeExecute");

    public void Execute()
    {
      OnBeforeExecute.Fire();
      myExecute?.Invoke();
    }
  }
}
