// Stand-in for the IDE's model's result of a dialog.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum DialogResult
  {
    None,
    Ok,
    Cancel
  }
}
