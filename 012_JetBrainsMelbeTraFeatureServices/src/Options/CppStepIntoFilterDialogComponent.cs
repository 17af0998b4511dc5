/*
 * The base ShowDialog returns null, which callers treat as storing nothing; derived components may
 * override it.
 */
using JetBrains.Annotations;
using JetBrains.Application;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options
{
  [ShellComponent]
  internal class CppStepIntoFilterDialogComponent
  {
    [CanBeNull, MustUseReturnValue]
    public virtual CppStepIntoFilter? ShowDialog([NotNull] CppStepIntoFilter filter, bool isNewFilter) => null;
  }
}
