/*
 * Workspace builder base that keeps the workspace index as JSON in the temporary workspace folder,
 * rewriting it on each committed snapshot, and turns the folder into a single ".dmw" file on
 * Build. Exactly one of an output file or an output directory must be set first; in directory mode
 * the file name is generated and reserved when first needed, then kept in OutputFile. Build reads
 * the index back from disk, checks its version and hands the index and folder to the exporter,
 * while subclasses hook in through DoCommitSnapshot and OnWorkspaceSaved.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Conversion.Profiler;
using JetBrains.dotMemory.Dal.Interface.Workspace;
using JetBrains.dotMemory.Dal.Interface.Workspace.Structure;
using JetBrains.dotMemory.Dal.Workspace;
using JetBrains.dotMemory.Shellless.Utils;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Storages;

namespace JetBrains.dotMemory.Shellless.Workspace.Impl
{
  [MeansImplicitUse (ImplicitUseTargetFlags.WithMembers)]
  public abstract class ShelllessWorkspaceBuilder : WorkspaceBuilderBase
  {
    private const string DotTmp = ".tmp";

    private readonly IWorkspaceFileNameGenerator myFileNameGenerator;
    [NotNull] private readonly IWorkspaceExporter myWorkspaceExporter;
    [NotNull] private readonly JsonWorkspaceIndexSerializer mySerializer = new JsonWorkspaceIndexSerializer();

    [CanBeNull]
    protected FileSystemPath OutputDirectory { get; private set; }

    [CanBeNull]
    protected FileSystemPath OutputFile { get; private set; }

    protected ShelllessWorkspaceBuilder ([NotNull] Lifetime lifetime,
                                         [CanBeNull] FileSystemPath tempFolder,
                                         [CanBeNull] string snapshotFileExtWithDot,
                                         [NotNull] IWorkspaceFileNameGenerator fileNameGenerator,
                                         [NotNull] IWorkspaceExporter workspaceExporter)
      : base (lifetime, tempFolder, snapshotFileExtWithDot)
    {
      if (fileNameGenerator == null)
        throw new ArgumentNullException (nameof(fileNameGenerator));
      if (workspaceExporter == null)
        throw new ArgumentNullException (nameof(workspaceExporter));

      myFileNameGenerator = fileNameGenerator;
      myWorkspaceExporter = workspaceExporter;
    }

    public override void SetOutputDirectory (FileSystemPath directory)
    {
      if (directory == null)
        throw new ArgumentNullException (nameof(directory));
      // Both setters refuse a second call, so the output target can be chosen only once per
      // builder.
      if (OutputFile != null || OutputDirectory != null)
        throw new InvalidOperationException ("The output file or directory already set.");

      OutputDirectory = directory;
      OutputFile = null;
    }

    public override void SetOutputFile (FileSystemPath file, bool overwrite)
    {
      if (file == null)
        throw new ArgumentNullException (nameof(file));
      if (OutputFile != null || OutputDirectory != null)
        throw new InvalidOperationException ("The output file or directory already set.");

      // The ".dmw" extension is appended rather than replacing another one: "out" becomes
      // "out.dmw" and "out.zip" becomes "out.zip.dmw".
      var outputFilePath = string.Equals (file.ExtensionWithDot, ".dmw", FileSystemDefinition.PathStringComparison)
                             ? file
                             : file.Directory / (file.Name + ".dmw");

      // Any existing entry at that path, a directory included, blocks it unless overwrite is set.
      if (!overwrite && outputFilePath.Exists != FileSystemPath.Existence.Missing)
        throw new InvalidOperationException (string.Format ("File (or directory) already exists: {0}", outputFilePath));

      OutputFile = outputFilePath;
      OutputDirectory = null;
    }

    protected virtual void OnWorkspaceSaved ([NotNull] FileSystemPath workspaceZipFile)
    { }

    #region IWorkspaceBuilder

    public override FileSystemPath Build ()
    {
      if (IsEmpty)
        throw new InvalidOperationException ("Workspace is empty.");

      lock (Mutex)
      {
        // Removes a temporary index left over from an interrupted SaveMeta before the workspace is
        // exported.
        Sweep();
        // MelbeTra disable once InconsistentlySynchronizedField - we are already synchronized
        var workspaceZipFile = GetWorkspaceZipFilePath();

        try
        {
          SaveWorkspace (WorkspaceRootFolder, workspaceZipFile);
        }
        catch
        {
          // Removes whatever was written at the target path, in directory mode including the empty
          // file MakeUniqueFile reserved, before rethrowing.
          Logger.CatchSilent (workspaceZipFile.DeleteFile);
          throw;
        }

        // Runs only after a successful export, while the lock is still held.
        OnWorkspaceSaved (workspaceZipFile);
        return workspaceZipFile;
      }
    }

    #endregion

    protected override void DoCommitSnapshot (WsSnapshot snapshot)
    {
      SaveMeta();
    }

    protected override void Sweep()
    {
      base.Sweep();

      var tmpMetaFile = GetWorkspaceIndexFilePath (WorkspaceRootFolder).ChangeExtension (DotTmp);
      Logger.CatchSilent (tmpMetaFile.DeleteFile);
    }

    private void SaveMeta()
    {
      var metaFile = GetWorkspaceIndexFilePath (WorkspaceRootFolder);

      // The index is written to a ".tmp" sibling and then moved over the real one, so a failing
      // serialization leaves the previous index file in place.
      var tmpMetaFile = metaFile.ChangeExtension (DotTmp);
      var wsIndex = new JsonWorkspaceIndex (WorkspaceName, Sessions.Values);
      using (var stm = tmpMetaFile.OpenFileForWriting())
      {
        mySerializer.Serialize (wsIndex, stm);
      }

      tmpMetaFile.MoveFile (metaFile, forceOverwrite: true);
    }

    protected void SaveWorkspace ([NotNull] FileSystemPath workspaceTempFolder, [NotNull] FileSystemPath workspaceZipFile)
    {
      IWorkspaceIndex workspaceIndex;
      // The index is read back from the file SaveMeta wrote, not taken from Sessions, so Build
      // exports what the last commit stored.
      using (var stm = GetWorkspaceIndexFilePath (workspaceTempFolder).OpenFileForReading())
      {
        workspaceIndex = mySerializer.DeserializeIndex (stm);
      }

      WorkspaceVersion.ThrowIfNotCompatible (workspaceIndex);

      myWorkspaceExporter.WriteIndexAndData (workspaceIndex, workspaceTempFolder, workspaceZipFile, NullExecutionController.Instance);
    }

    [UsedImplicitly]
    [NotNull]
    protected static FileSystemPath GetWorkspaceIndexFilePath ([NotNull] FileSystemPath workspaceTempFolder)
    {
      return workspaceTempFolder / (string) WorkspaceStructure.Root().WorkspaceDotJson();
    }

    [UsedImplicitly]
    [NotNull]
    protected FileSystemPath GetWorkspaceZipFilePath()
    {
      if (OutputFile != null)
        return OutputFile;

      if (OutputDirectory != null)
        return OutputFile = (OutputDirectory / myFileNameGenerator.Generate (WorkspaceName)).MakeUniqueFile();

      throw new InvalidOperationException ("Workspace file path is undefined. Use eigther SetOutputFile() or SetOutputDirectory()");
    }
  }
}
