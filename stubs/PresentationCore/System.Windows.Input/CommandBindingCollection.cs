// Stand-in for WPF's command bindings of an element (PresentationCore; Mono has no WPF), for the tests' output only.
using System.Collections.ObjectModel;

namespace System.Windows.Input
{
  public class CommandBindingCollection : Collection<CommandBinding>
  {
    public new int Add(CommandBinding commandBinding)
    {
      base.Add(commandBinding);
      return Count - 1;
    }

    public new void Remove(CommandBinding commandBinding) => base.Remove(commandBinding);
  }
}
