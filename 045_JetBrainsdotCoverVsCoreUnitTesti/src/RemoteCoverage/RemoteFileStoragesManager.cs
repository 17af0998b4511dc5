/*
 * Maps each local directory to a storage id kept in solution-scoped settings, creating a new GUID
 * the first time a directory is asked for and returning the stored one afterwards. The constructor
 * binds the settings store to the solution's data context for the given lifetime and resolves the
 * indexed key once. Each lookup then indexes that key by the directory's full path. One lock
 * covers the check, create and write steps.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
    [SolutionComponent]
    internal class RemoteFileStoragesManager : IRemoteFileStoragesManager
    {
        /// <summary>
        /// Settings view bound to the solution's data context for the lifetime passed to the
        /// constructor; all reads and writes go through it.
        /// </summary>
        private readonly IContextBoundSettingsStore myBoundToSolutionStorage;
        private readonly SettingsIndexedKey mySchemaKey;
        /// <summary>
        /// Guards the check-then-create sequence so that two concurrent first calls for the same
        /// directory cannot each store a different id.
        /// </summary>
        private readonly object mySettingsAccess = new object();

        public RemoteFileStoragesManager([NotNull] Lifetime lifetime, [NotNull] ISettingsSchema schema, [NotNull] ISettingsStore settingsStore, [NotNull] ISolution solution)
        {
            if (lifetime == null) throw new ArgumentNullException(nameof(lifetime));
            if (schema == null) throw new ArgumentNullException(nameof(schema));
            if (settingsStore == null) throw new ArgumentNullException(nameof(settingsStore));
            if (solution == null) throw new ArgumentNullException(nameof(solution));

            myBoundToSolutionStorage = settingsStore.BindToContextLive(lifetime, ContextRange.Smart(solution.ToDataContext()), BindToContextFlags.Normal);
            mySchemaKey = schema.GetIndexedKey<RemoteFileStorageSettingsKey>();
        }

        public string GetRemoteFileStorageIdForLocalDirectory(FileSystemPath directory)
        {
            // The index value is the full path string, matching the string index type declared on
            // RemoteFileStorageSettingsKey.
            var indices = new Dictionary<SettingsKey, object> { { mySchemaKey, directory.FullPath } };

            lock (mySettingsAccess)
            {
                // This check and the following create/write must stay inside the same lock, or two
                // callers could both see the key missing and return different ids.
                if (!myBoundToSolutionStorage.IsIndexedKeyDefined<RemoteFileStorageSettingsKey>(indices))
                {
                    // The new id is a random GUID in its default hyphenated string form.
                    var id = Guid.NewGuid().ToString();
                    // The indexed entry is created before its value is written with the same
                    // index.
                    myBoundToSolutionStorage.CreateIndexedKey<RemoteFileStorageSettingsKey>(indices);
                    myBoundToSolutionStorage.SetKey(
                        new RemoteFileStorageSettingsKey {StorageId = id},
                        SettingsOptimization.OptimizeDefault,
                        indices);
                    return id;
                }

                return myBoundToSolutionStorage.GetKey<RemoteFileStorageSettingsKey>(SettingsOptimization.OptimizeDefault, indices).StorageId;
            }
        }
    }

    /// <summary>
    /// Indexed settings entry under RemoteCoverageSettings, indexed by a string, which here is the
    /// directory path, and holding a single storage id.
    /// </summary>
    [SettingsIndexedKey(typeof(RemoteCoverageSettings), "Map from local directories to remote file storages settings", typeof(string))]
    public class RemoteFileStorageSettingsKey
    {
        [SettingsEntry(null, "Remote file storage id")]
        public string StorageId;
    }
}
