// Stand-in for the platform's WPF run of text bound to a property: its text follows the property's value.
using System.Windows.Documents;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Controls
{
  public class RunBindable : Run
  {
    /// <summary>The run's text takes the property's value now and on each change, while the lifetime lasts.</summary>
    public RunBindable BindFrom(Lifetime lifetime, IProperty<string> property)
    {
      Text = property.Value;
      property.Change.Advise(lifetime, value => Text = value);
      return this;
    }
  }
}
