// Stand-in for the IDE's model of a push button (the IDE's UI, not rebuilt): its label and action.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeButton : BeAbstractButton
  {
    public BeButton(BeRichText content, BeButtonAction action) : base(content)
    {
      Action = action;
    }

    public BeButtonAction Action { get; }
  }
}
