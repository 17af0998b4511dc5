// Stand-in for the live templates engine's manager of macros (an engine, not rebuilt): the definitions registered.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros
{
  public class MacroManager
  {
    public static MacroManager Instance { get; } = new MacroManager();

    public IList<IMacroDefinition> Definitions { get; } = new List<IMacroDefinition>();
  }
}
