// Stand-in for the language engine's values of formatter settings that were detected in code (an engine, not rebuilt):
// each setting's name with its value.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.CodeStyle
{
  public class FormatterSettingValues
  {
    public IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
  }
}
