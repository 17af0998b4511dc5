// Stand-in for the platform's ways the editor shows that context actions are available: nowhere, in the gutter, or by
// a bulb near the caret (at once, or only when asked for while editing).
namespace JetBrains.TextControl.GutterMargin
{
  public enum ContextActionsIndication
  {
    NoIndication,
    Gutter,
    Popup,
    DelayedLooseWhenEditing
  }
}
