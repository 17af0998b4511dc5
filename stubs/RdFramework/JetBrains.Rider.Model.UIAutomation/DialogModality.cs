// Stand-in for the IDE's model's modality of a dialog.
namespace JetBrains.Rider.Model.UIAutomation
{
  public enum DialogModality
  {
    Application,
    None
  }
}
