// Stand-in for the IDE's model of a group of radio buttons over a property (the IDE's UI, not rebuilt): its caption, the
// options' texts and values, and the option chosen, which is the property's value both ways.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public class PropertyRadioGroup<T> : BeControl
  {
    private readonly IProperty<T> myProperty;
    private readonly IList<T> myValues;

    public PropertyRadioGroup(IProperty<T> property, string caption, IList<T> values, IList<string> texts)
    {
      myProperty = property;
      myValues = values;
      Caption = caption;
      Texts = texts;
    }

    public string Caption { get; }

    public IList<string> Texts { get; }

    /// <summary>The index of the option whose value the property has; -1 when none has it. Choosing one sets the property.</summary>
    public int SelectedIndex
    {
      get => myValues.IndexOf(myProperty.Value);
      set => myProperty.Value = myValues[value];
    }
  }
}
