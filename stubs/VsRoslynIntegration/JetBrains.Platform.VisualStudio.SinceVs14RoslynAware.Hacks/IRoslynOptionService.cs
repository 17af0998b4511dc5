// Stand-in for the IDE integration's view of Roslyn's option service: the options registered, and their values.
using System.Collections.Generic;
using Microsoft.CodeAnalysis.Options;

namespace JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.Hacks
{
  public interface IRoslynOptionService
  {
    IEnumerable<IOption> GetRegisteredOptions();

    OptionSet GetOptions();

    void SetOptions(OptionSet options);

    T GetOption<T>(OptionKey key);
  }
}
