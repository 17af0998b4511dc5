// Stand-in for the platform's keys of the UI in a data context: the source of a popup's context.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.PopupLayout;

namespace JetBrains.Application.UI.DataContext
{
  public static class UIDataConstants
  {
    public static readonly DataConstant<PopupWindowContextSource> PopupWindowContextSource = new DataConstant<PopupWindowContextSource>("PopupWindowContextSource");
  }
}
