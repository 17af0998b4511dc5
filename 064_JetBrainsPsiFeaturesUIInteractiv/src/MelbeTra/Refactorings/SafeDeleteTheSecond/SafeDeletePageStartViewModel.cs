using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond
{
  /// <summary>
  /// The safe delete workflow's start page, as its view is shown (the view shows nothing of it). Written from its one
  /// view.
  /// </summary>
  public class SafeDeletePageStartViewModel : AAutomation
  {
  }
}
