// Stand-in for the platform's UI models bound to properties while the lifetime lasts: a label that shows a text (an
// underscore marks its shortcut), a check box, radio buttons and a list of rows with one selected, each of which sets
// the property when the user changes it and follows the property's changes.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions.Properties
{
  public static class BePropertyControlsEx
  {
    public static BeLabel GetBeLabelWithShortcut(this IProperty<string> text, Lifetime lifetime, string id, bool header)
    {
      var label = new BeLabel(text.Value, header);
      text.Change.Advise(lifetime, value => label.Text.Value = value);
      return label;
    }

    public static BeCheckbox GetBeCheckBox(this IProperty<bool> isChecked, Lifetime lifetime, BeLabel label, bool enabled)
    {
      var checkBox = new BeCheckbox(label);
      checkBox.Checked.Value = isChecked.Value;
      checkBox.Enabled.Value = enabled;
      checkBox.Checked.Change.Advise(lifetime, value => isChecked.Value = value);
      isChecked.Change.Advise(lifetime, value => checkBox.Checked.Value = value);
      return checkBox;
    }

    /// <summary>An option per item, with the item's text; the one chosen sets the item's value.</summary>
    public static BeRadioGroup GetBeRadioGroup<T, TValue>(this IProperty<TValue> selected, Lifetime lifetime, string header, IList<T> items,
      Func<T, TValue> value, Func<T, string> text)
    {
      var group = new BeRadioGroup(header, items.Select(text).ToList());
      Bind(selected, lifetime, group.SelectedIndex, items.Select(value).ToList());
      return group;
    }

    /// <summary>A row per item, with the controls that the presenter gives for it (the row's properties are none here); the
    /// row selected sets the item.</summary>
    public static BeTreeGrid GetSingleSelectionBeList<T>(this IProperty<T> selected, IReadOnlyList<T> items, Lifetime lifetime,
      Func<Lifetime, T, IDictionary<string, object>, List<BeControl>> present, TreeConfiguration configuration)
    {
      var list = new BeTreeGrid(items.Select(item => present(lifetime, item, new Dictionary<string, object>())).ToList(), configuration);
      Bind(selected, lifetime, list.SelectedIndex, items.ToList());
      return list;
    }

    private static void Bind<TValue>(IProperty<TValue> selected, Lifetime lifetime, JetBrains.Collections.Viewable.IViewableProperty<int> index, IList<TValue> values)
    {
      index.Value = values.IndexOf(selected.Value);
      index.Change.Advise(lifetime, i =>
      {
        if (i >= 0 && i < values.Count)
          selected.Value = values[i];
      });
      selected.Change.Advise(lifetime, value => index.Value = values.IndexOf(value));
    }
  }
}
