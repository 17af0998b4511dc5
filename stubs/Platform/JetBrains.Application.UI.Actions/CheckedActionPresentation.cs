// Stand-in for the platform's presentation of an action with a check mark.
namespace JetBrains.Application.UI.Actions
{
  public class CheckedActionPresentation : ActionPresentation
  {
    public bool Checked { get; set; }
  }
}
