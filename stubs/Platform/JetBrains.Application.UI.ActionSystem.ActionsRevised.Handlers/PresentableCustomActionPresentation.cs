// Stand-in for the platform's custom presentation of an action that can be shown.

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers
{
  public class PresentableCustomActionPresentation
  {
  }
}
