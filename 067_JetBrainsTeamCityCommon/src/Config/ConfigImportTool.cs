/*
 * Runs a one-time migration of settings from older storage into the solution's settings. When this
 * solution component is built, it reads the WasImported flag from settings bound to the solution.
 * If the flag is false, it queues a highest-priority background task tied to the component's
 * lifetime. That task passes the same bound store to every registered OldConfigImportTool.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Settings.Schema;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.TeamCity.Common.Config {
  /// <summary>
  /// Implemented by each legacy importer; a true result from any of them marks the import as done.
  /// </summary>
  public interface OldConfigImportTool {
    bool TryImport([NotNull] IContextBoundSettingsStore newSettings);
  }

  [SolutionComponent]
  public class ConfigImportTool {
    [NotNull] private readonly SynchronizedLifetime myLifetime;
    [NotNull] private readonly IThreading myThreading;
    [NotNull] private readonly IEnumerable<OldConfigImportTool> myImportTools;

    public ConfigImportTool(
      [NotNull] SynchronizedLifetime lifetime,
      [NotNull] IThreading threading,
      [NotNull] ISolution solution,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] IEnumerable<OldConfigImportTool> importTools) {
      myLifetime = lifetime;
      myThreading = threading;
      myImportTools = importTools;
      // The solution data context is both ends of the range, so the flag is read and written per
      // solution.
      IContextBoundSettingsStore boundSettingsStore = settingsStore.BindToContextTransient(
        ContextRange.Custom(solution.ToDataContext(), solution.ToDataContext())
      );

      bool wasImported = boundSettingsStore.GetValue<TeamCityVsAddinHierarchySettings, bool>(key => key.WasImported);
      if (!wasImported) {
        this.ExecuteImport(boundSettingsStore);
      }
    }

    /// <summary>
    ///   Необходимо для того, чтоб не дребезжало при первой загрузке
    /// </summary>
    private void ExecuteImport([NotNull] IContextBoundSettingsStore boundSettingsStore) {
      this.myThreading.Tasks.Queue(
        this.myLifetime,
        () => this.myLifetime.ExecuteIfNotTerminated(() =>
            {
              bool someoneImported = false;
              foreach (OldConfigImportTool tool in myImportTools) {
                // The |= operator does not short-circuit, so every tool is called even after one
                // has succeeded.
                someoneImported |= tool.TryImport(boundSettingsStore);
              }

              Logger.LogMessage($"[ConfigImportTool::ExecuteImport] settings were imported: {someoneImported}");

              // The flag is written only on success, so if no tool imports, it stays false and the
              // import is retried on the next load.
              if (someoneImported) {
                boundSettingsStore.SetValue<TeamCityVsAddinHierarchySettings, bool>(key => key.WasImported, true);
              }
            }
          ),
        TaskPriority.Highest
      );
    }
  }
}
