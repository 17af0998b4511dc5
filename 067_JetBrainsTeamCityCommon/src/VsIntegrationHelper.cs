/*
 * Abstract base for Visual Studio integration: version queries, document reloading, suspending
 * file watching, running commands and looking up files in the install directory.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.TeamCity.Common {
  public abstract class VsIntegrationHelper {
    public abstract Version2 VsVersion2 { get;}

    [NotNull]
    public abstract string GetVsVersionString();

    /// <summary>
    /// The result may be null, per its annotation, so callers must check it before use.
    /// </summary>
    [CanBeNull]
    public abstract Version GetPackageVersion(Guid packageGuid);

    public abstract void ReloadDocuments([NotNull] IEnumerable<string> paths);

    [NotNull]
    public abstract IDisposable GetScheduleReloadCookie([NotNull] IEnumerable<string> paths);

    /// <summary>
    /// This params overload takes individual paths; the overload below takes an existing
    /// collection.
    /// </summary>
    [NotNull]
    public abstract IDisposable GetSuspendWatchFilesCookie([NotNull] params string[] files);

    [NotNull]
    public abstract IDisposable GetSuspendWatchFilesCookie([NotNull] IEnumerable<string> files);

    public abstract void ExecuteCommand(string cmdName, string parameters);

    /// <summary>
    /// The result may be null, per its annotation.
    /// </summary>
    [CanBeNull]
    public abstract object GetObject(string name);

    [NotNull]
    public abstract string LocateFileInVSInstallDir([NotNull] string[] fileNames);
  }
}
