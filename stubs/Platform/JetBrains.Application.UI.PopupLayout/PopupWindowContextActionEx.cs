// Stand-in for the platform's notice to a popup's context that another action takes over (the host then closes the
// context's popups; here the host places no popup, so there is nothing to close).
namespace JetBrains.Application.UI.PopupLayout
{
  public static class PopupWindowContextActionEx
  {
    public static void FireAnyOtherAction(this IPopupWindowContext context)
    {
    }
  }
}
