// Stand-in for the language engine's settings of a source file (an engine, not rebuilt): the shell's settings store,
// which has one layer for every context here, bound to the file.
using System;
using JetBrains.Application.Settings;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileSettingsEx
  {
    public static IContextBoundSettingsStore GetSettingsStore(this IPsiSourceFile sourceFile) =>
      JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);

    /// <summary>The file's settings, with those of its editor config files (none here), read when first asked for.</summary>
    public static Lazy<IContextBoundSettingsStore> GetLazySettingsStoreWithEditorConfig(this IPsiSourceFile sourceFile, ISolution solution) =>
      new Lazy<IContextBoundSettingsStore>(() => solution.GetSettingsStore());
  }
}
