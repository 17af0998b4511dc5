// Stand-in for the platform's unit of a text control's visual column numbers (from zero).
namespace JetBrains.TextControl
{
  public struct TextControlColumn
  {
  }
}
