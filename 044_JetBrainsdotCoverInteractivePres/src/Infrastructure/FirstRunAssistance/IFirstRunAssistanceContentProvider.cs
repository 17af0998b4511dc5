using System.Windows;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance
{
  /// <summary>
  /// Supplies one section of the first-run dialog: whether the user must act, a Priority that
  /// orders sections ascending, and a UI element built under the dialog's display lifetime.
  /// </summary>
  public interface IFirstRunAssistanceContentProvider
  {
    bool RequiresUserAction { get; }
    int Priority { get; }
    UIElement CreateContent(Lifetime displayLifetime);
  }
}
