/*
 * Applies a settings edit to a chosen settings layer. For the default layer, the action runs
 * directly on the layer's context. For any other layer, the action runs on a scratch "dirty"
 * transaction. That transaction is diffed against an untouched "clean" one, and the resulting
 * script is replayed onto the layer's own mount point, so only the changed values are written
 * there.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Settings
{
   [SolutionComponent]
   internal class CppUserFriendlySettingsLayerHelper
   {
      private readonly ILogger myLogger;
      private readonly ISettingsStore myStore;

      public CppUserFriendlySettingsLayerHelper([NotNull] ISettingsStore store, [NotNull] ILogger logger) {
         myStore = store;
         myLogger = logger;
      }

      public void SmartApplyToSettingsLayer([NotNull] UserFriendlySettingsLayer layer, [NotNull] Action<IContextBoundSettingsStore> action) {
         if (layer.IsDefault) {
            action(layer.SettingsStoreContext);
            return;
         }

         // Both nested transactions are bound to this lifetime and end with it.
         Lifetime.Using(lifetime => {
            var dirtyTransaction = myStore.CreateNestedTransaction(lifetime, "SmartApplyToSettingsLayer.Dirty");
            var dirty = dirtyTransaction.BindToContextTransient(ContextRange.ApplicationWide);

            var cleanTransaction = myStore.CreateNestedTransaction(lifetime, "SmartApplyToSettingsLayer.Clean");
            var clean = cleanTransaction.BindToContextTransient(ContextRange.ApplicationWide);

            action(dirty);

            // The diff holds only what the action changed relative to the clean view.
            var script = OptionsSettingsDiffScript.Emit(clean, dirty, myLogger);
            var targetBound = layer.SettingsStoreContext;

            // Single throws unless the layer has exactly one non-default mount point.
            var targetMountPoint = targetBound.InvolvedMountPoints.Single(mount => (mount.Flags & SettingsStorageMountPointFlags.IsDefault) == 0);

            // Each script step is wrapped separately, so a failing step is logged and the
            // remaining steps still run.
            script.ForEach(a => myLogger.CatchAsOuterDataError(() => a.Execute(targetMountPoint, true, targetBound.SettingsStore.MountingPointsTransaction, myLogger)));
         });
      }
   }
}
