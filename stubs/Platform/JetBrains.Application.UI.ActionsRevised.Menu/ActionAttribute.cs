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

    /// <summary>An action with an id of its own, beside its numeric id.</summary>
    public ActionAttribute(string actionId, string text)
    {
      ActionId = actionId;
      Text = text;
    }

    /// <summary>An action whose text is the resource of that name in the resource class; its id is its class's name
    /// less "Action".</summary>
    public ActionAttribute(Type resourceType, string textResourceName)
    {
      ResourceType = resourceType;
      TextResourceName = textResourceName;
    }

    /// <summary>An action with its id, whose text is the resource of that name in the resource class.</summary>
    public ActionAttribute(string actionId, Type resourceType, string textResourceName) : this(resourceType, textResourceName)
    {
      ActionId = actionId;
    }

    public string Text { get; }

    /// <summary>Null for an action whose id is its class's name less "Action".</summary>
    public string ActionId { get; }

    public Type ResourceType { get; }
    public string TextResourceName { get; }
    public int Id { get; set; }
    public string[] VsShortcuts { get; set; }
    public string[] IdeaShortcuts { get; set; }
    public Type Icon { get; set; }

    /// <summary>The action's description, as text.</summary>
    public string Description { get; set; }

    /// <summary>The resource of the action's description in the resource class.</summary>
    public string DescriptionResourceName { get; set; }

    /// <summary>How many command ids the action takes, for the items it shows (one each); 0 for one.</summary>
    public int IdRangeLength { get; set; }

    /// <summary>Where the action's shortcuts work.</summary>
    public JetBrains.Application.Shortcuts.ShortcutManager.ShortcutScope ShortcutScope { get; set; }
  }
}
