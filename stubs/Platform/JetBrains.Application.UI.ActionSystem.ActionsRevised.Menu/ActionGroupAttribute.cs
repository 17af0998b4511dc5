// Stand-in for the platform's declaration of an action group: its id (as text, and as a number), how it is inserted, its
// text and icon.
using System;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActionGroupAttribute : Attribute
  {
    public ActionGroupAttribute(ActionGroupInsertStyles insertStyles) : this(null, insertStyles)
    {
    }

    public ActionGroupAttribute(string actionId, ActionGroupInsertStyles insertStyles = ActionGroupInsertStyles.None)
    {
      ActionId = actionId;
      InsertStyles = insertStyles;
    }

    public string ActionId { get; }
    public int Id { get; set; }
    public ActionGroupInsertStyles InsertStyles { get; }
    public string Text { get; set; }
    public Type Icon { get; set; }
  }
}
