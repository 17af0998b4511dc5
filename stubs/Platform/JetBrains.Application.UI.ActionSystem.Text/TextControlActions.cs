// Stand-in for the platform's actions of the text control: their ids, which all start with "TextControl.".
namespace JetBrains.Application.UI.ActionSystem.Text
{
  public static class TextControlActions
  {
    public static class Schema
    {
      public const string Prefix = "TextControl.";

      public static bool IsTextControlAction(string actionId) => actionId != null && actionId.StartsWith(Prefix);

      /// <summary>A text control's action of the schema, by its id.</summary>
      public sealed class Entry
      {
        public Entry(string actionId)
        {
          ActionId = actionId;
        }

        public string ActionId { get; }
      }
    }
  }
}
