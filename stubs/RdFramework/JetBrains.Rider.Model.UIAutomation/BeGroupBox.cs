// Stand-in for the IDE's model of a group box (the IDE's UI, not rebuilt): its title and content.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeGroupBox : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeGroupBox(string title, BeControl content)
    {
      Title = title;
      Content = content;
    }

    public string Title { get; }

    public BeControl Content { get; }
  }
}
