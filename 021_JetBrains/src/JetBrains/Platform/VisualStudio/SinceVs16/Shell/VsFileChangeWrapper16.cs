/*
 * Sends requests to ignore, watch and stop watching file changes to IVsAsyncFileChangeEx whenever
 * the lazily obtained file-change service implements it. If the service does not implement it,
 * each request goes to the matching base-class method instead. Each public method checks its
 * arguments, looks up the service again, writes a log line and passes the full path string to
 * Visual Studio. AdviseFileChangeAsync wraps the caller's callback in a VsFileChangedEvents
 * adapter, and the cookie it returns is the value UnadviseFileChangeAsync takes to end that
 * subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Util.Logging;
using JetBrains.Util;
using JetBrains.Util.Special;
using JetBrains.VsIntegration.Shell;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JetBrains.Platform.VisualStudio.SinceVs15.Shell;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell
{
    /// <summary>
    /// Wrapper around <c>IVsAsyncFileChangeEx</c> (available in VS2019).
    /// </summary>
    [ShellComponent(Instantiation.DemandAnyThreadUnsafe)]
    public class VsFileChangeWrapper16 : VsFileChangeWrapper15
    {
        private readonly ILogger myLogger;

        /// <summary>
        /// This is evaluated again on every access and is null when the lazy service object does
        /// not implement IVsAsyncFileChangeEx; a null result sends callers down the base-class
        /// path.
        /// </summary>
        [CanBeNull] private IVsAsyncFileChangeEx VsAsyncFileChange => LazyVsFileChangeEx.Value as IVsAsyncFileChangeEx;

        public VsFileChangeWrapper16([NotNull] ILazy<RawVsServiceProvider> vsServiceProviderRaw, [NotNull] ILogger logger)
            : base(vsServiceProviderRaw, logger)
        {
            // The base constructor receives the logger before this check runs, so a null logger is
            // rejected only after base construction has finished.
            myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc />
        public override Task IgnoreFileAsync(FileSystemPath filePath, bool ignore,
            CancellationToken cancellation = default)
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));

            // The service is read once into a local so that the null check and the later call use
            // the same instance.
            var vsAsyncFileChange = VsAsyncFileChange;
            if (vsAsyncFileChange == null) return base.IgnoreFileAsync(filePath, ignore, cancellation);

            myLogger.Verbose(
                $"VS to {(ignore ? "ignore" : "stop ignoring")} changes in the file {filePath.QuoteIfNeeded()}.");

            return vsAsyncFileChange.IgnoreFileAsync(0, filePath.FullPath,
                ignore, cancellation);
        }

        /// <inheritdoc />
        public override Task IgnoreDirAsync(FileSystemPath dirPath, bool ignore, CancellationToken cancellation = default)
        {
            if (dirPath == null) throw new ArgumentNullException(nameof(dirPath));

            var vsAsyncFileChange = VsAsyncFileChange;
            if (vsAsyncFileChange == null) return base.IgnoreDirAsync(dirPath, ignore, cancellation);

            myLogger.Verbose(
                $"VS to {(ignore ? "ignore" : "stop ignoring")} changes in the directory {dirPath.QuoteIfNeeded()}.");

            return vsAsyncFileChange.IgnoreDirAsync(dirPath.FullPath, ignore, cancellation);
        }

        /// <inheritdoc />
        public override Task<uint> AdviseFileChangeAsync(FileSystemPath filePath, VsFileChangeFlags flags,
            Action onFileChanged, CancellationToken cancellation = default)
        {
            if (filePath == null) throw new ArgumentNullException(nameof(filePath));
            if (onFileChanged == null) throw new ArgumentNullException(nameof(onFileChanged));

            var vsAsyncFileChange = VsAsyncFileChange;
            // The argument checks above run before the fallback, so null arguments are rejected on
            // both paths.
            if (vsAsyncFileChange == null) return base.AdviseFileChangeAsync(filePath, flags, onFileChanged, cancellation);

            myLogger.Trace(
                $"Start listening to VS {flags} changes in the file {filePath.QuoteIfNeeded()}.");

            // No directory callback is given, so directory notifications for this subscription run
            // the empty action.
            var events = new VsFileChangedEvents(onFileChanged, null);
            // The cast carries the numeric flag values over unchanged into the Visual Studio enum.
            return vsAsyncFileChange.AdviseFileChangeAsync(filePath.FullPath, (_VSFILECHANGEFLAGS) flags, events,
                cancellation);
        }

        /// <inheritdoc />
        public override Task UnadviseFileChangeAsync(uint cookie, CancellationToken cancellation = default)
        {
            var vsAsyncFileChange = VsAsyncFileChange;
            // The cookie is forwarded untouched, and nothing here checks that it came from an
            // earlier advise call.
            if (vsAsyncFileChange == null) return base.UnadviseFileChangeAsync(cookie, cancellation);

            myLogger.Trace("Stop listening to VS changes in a file.");

            return vsAsyncFileChange.UnadviseFileChangeAsync(cookie, cancellation);
        }

        /// <summary>
        /// Adapts Visual Studio's free-threaded change events to parameterless callbacks: the
        /// changed paths, counts and change kinds are discarded.
        /// </summary>
        private class VsFileChangedEvents : IVsFreeThreadedFileChangeEvents2
        {
            private readonly Action myOnFileChanged;
            private readonly Action myOnDirChanged;

            public VsFileChangedEvents(Action onFileChanged, Action onDirChanged)
            {
                // Null callbacks become EmptyAction.Instance, so the event methods never need a
                // null check.
                myOnFileChanged = onFileChanged ?? EmptyAction.Instance;
                myOnDirChanged = onDirChanged ?? EmptyAction.Instance;
            }

            #region VsRelated
            public int FilesChanged(uint cChanges, string[] rgpszFile, uint[] rggrfChange)
            {
                // The callback runs through Logger.Catch, and S_OK is returned whatever the number
                // of changes or paths.
                Logger.Catch(myOnFileChanged);
                return VSConstants.S_OK;
            }

            public int DirectoryChanged(string pszDirectory)
            {
                Logger.Catch(myOnDirChanged);
                return VSConstants.S_OK;
            }

            /// <summary>
            /// All three directory notifications run the same directory callback.
            /// </summary>
            public int DirectoryChangedEx(string pszDirectory, string pszFile)
            {
                Logger.Catch(myOnDirChanged);
                return VSConstants.S_OK;
            }

            public int DirectoryChangedEx2(string pszDirectory, uint cChanges, string[] rgpszFile, uint[] rggrfChange)
            {
                Logger.Catch(myOnDirChanged);
                return VSConstants.S_OK;
            }
            #endregion
        }
    }
}
