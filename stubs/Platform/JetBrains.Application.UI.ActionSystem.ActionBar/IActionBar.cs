// Stand-in for the platform's action bar (the tool bar of a tool window), which a view fills with actions.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public interface IActionBar
  {
    /// <summary>The group whose actions the bar shows.</summary>
    JetBrains.Application.UI.ActionsRevised.Loader.IActionGroupDef ActionGroup { get; }

    /// <summary>Puts a combo box among the actions, before the entry at the index.</summary>
    IActionBarComboBox InjectComboBox(int index, string id);

    /// <summary>Puts a control of the view among the actions, before the entry at the index.</summary>
    void InjectCustom(int index, object control);

    /// <summary>Puts a label among the actions, before the entry at the index; clicking it runs the action while the
    /// lifetime lasts.</summary>
    void InjectLabel(int index, string text, JetBrains.Lifetimes.Lifetime lifetime, System.Action onClick);
  }
}
