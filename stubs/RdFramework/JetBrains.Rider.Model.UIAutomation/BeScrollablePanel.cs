// Stand-in for the IDE's model of a panel that scrolls its content (the IDE's UI, not rebuilt): the scroll bars allowed
// and the least size.
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeScrollablePanel : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeScrollablePanel(BeControl content, BeScrollbarPolicy scrollbarPolicy, BeControlSize size)
    {
      Content = content;
      ScrollbarPolicy = scrollbarPolicy;
      Size = size;
    }

    public BeControl Content { get; }

    public BeScrollbarPolicy ScrollbarPolicy { get; }

    public BeControlSize Size { get; }
  }
}
