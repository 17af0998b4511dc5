// Stand-in for the platform's action bar of an action group (the host draws it): what the views put into it, kept in
// order by the index before which each goes.
using System;
using System.Collections.Generic;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public class ActionBar : IActionBar
  {
    public ActionBar(IActionGroupDef actionGroup)
    {
      ActionGroup = actionGroup;
    }

    public IActionGroupDef ActionGroup { get; }

    /// <summary>What was put into the bar, each with the index of the entry it goes before.</summary>
    public IList<KeyValuePair<int, object>> Injected { get; } = new List<KeyValuePair<int, object>>();

    public IActionBarComboBox InjectComboBox(int index, string id)
    {
      var comboBox = new ComboBox(id);
      Injected.Add(new KeyValuePair<int, object>(index, comboBox));
      return comboBox;
    }

    public void InjectCustom(int index, object control) => Injected.Add(new KeyValuePair<int, object>(index, control));

    public void InjectLabel(int index, string text, Lifetime lifetime, Action onClick) => Injected.Add(new KeyValuePair<int, object>(index, text));

    private sealed class ComboBox : IActionBarComboBox
    {
      public ComboBox(string id) => Id = id;

      public string Id { get; }
    }
  }
}
