// Stand-in for WPF's input bindings of an element (PresentationCore; test-only WPF under Mono): the bindings in order.
using System.Collections.ObjectModel;

namespace System.Windows.Input
{
  public sealed class InputBindingCollection : Collection<InputBinding>
  {
    public new int Add(InputBinding inputBinding)
    {
      base.Add(inputBinding);
      return Count - 1;
    }

    public new void Remove(InputBinding inputBinding) => base.Remove(inputBinding);
  }
}
