// Stand-in for the platform's declaration of an action: its text, numeric id, shortcuts and icon.
using System;

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ActionAttribute : Attribute
  {
    public ActionAttribute(string text)
    {
      Text = text;
    }

    public string Text { get; }
    public int Id { get; set; }
    public string[] VsShortcuts { get; set; }
    public string[] IdeaShortcuts { get; set; }
    public Type Icon { get; set; }
  }
}
