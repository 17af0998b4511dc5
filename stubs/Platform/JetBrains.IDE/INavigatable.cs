// Stand-in for the IDE's contract of something the user can navigate to; Navigate tells whether it did.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.ProjectModel;

namespace JetBrains.IDE
{
  public interface INavigatable
  {
    bool Navigate(ISolution solution, PopupWindowContextSource windowContext, bool transferFocus, TabOptions tabOptions = TabOptions.Default);
  }
}
