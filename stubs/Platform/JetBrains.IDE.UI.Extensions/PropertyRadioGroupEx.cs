// Stand-in for the IDE's radio group of an options page's choices over a property (the IDE's UI, not rebuilt).
using System;
using System.Linq;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.UI.Extensions
{
  public static class PropertyRadioGroupEx
  {
    /// <summary>An option per choice, its value and text given by the functions; the one chosen is the property's value.</summary>
    public static PropertyRadioGroup<T> GetBeRadioGroup<T>(this IProperty<T> property, Lifetime lifetime, string caption,
      RadioOptionPoint[] options, Func<RadioOptionPoint, T> value, Func<RadioOptionPoint, string> text) =>
      new PropertyRadioGroup<T>(property, caption, options.Select(value).ToList(), options.Select(text).ToList());
  }
}
