// Stand-in for the IDE's model of a control wrapped in a margin of a kind (the IDE's UI, not rebuilt).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeMarginWrapper : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeMarginWrapper(BeControl contents, BeMargin margin)
    {
      Contents = contents;
      Margin = margin;
    }

    public BeControl Contents { get; }

    public BeMargin Margin { get; }
  }
}
