// Stand-in for the IDE's model of a control of its UI, which the frontend shows (the IDE's UI, not rebuilt).
namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeControl
  {
    /// <summary>Whether it is bound to a protocol, so that its values reach the other side.</summary>
    public bool IsBound { get; set; }

    public bool IsEnabled { get; set; } = true;

    public bool IsVisible { get; set; } = true;
  }
}
