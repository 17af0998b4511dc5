// Stand-in for the platform's declaration of an action group: its id, how it is inserted, its text and icon.
using System;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActionGroupAttribute : Attribute
  {
    public ActionGroupAttribute(ActionGroupInsertStyles insertStyles) : this(null, insertStyles)
    {
    }

    public ActionGroupAttribute(string id, ActionGroupInsertStyles insertStyles = ActionGroupInsertStyles.None)
    {
      Id = id;
      InsertStyles = insertStyles;
    }

    public string Id { get; }
    public ActionGroupInsertStyles InsertStyles { get; }
    public string Text { get; set; }
    public Type Icon { get; set; }
  }
}
