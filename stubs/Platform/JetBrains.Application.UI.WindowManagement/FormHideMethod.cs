// Stand-in for the platform's ways a popup form is hidden: itself only, or with all the popups shown.
namespace JetBrains.Application.UI.WindowManagement
{
  public enum FormHideMethod
  {
    HideSelf,
    HideAllPopups
  }
}
