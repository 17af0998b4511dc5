// Stand-in for the platform's base of view models that the IDE's views show and that tell them of each property
// changed.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.Application.UI.Controls.TreeListView
{
  public abstract class ObservableAutomation : ObservableObject, IAutomation
  {
  }
}
