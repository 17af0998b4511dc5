/*
 * Decides where profiler snapshots are saved and moves each finished snapshot there. The
 * constructor resolves the user's path into a directory and a file name, generating a temporary
 * name when only a directory is known. It then creates and deletes the target file so that
 * problems surface before profiling starts. Each OnSnapshotDone call takes a fresh path from
 * GenerateNewSnapshotPath, whose counter numbers the second and later snapshots, and records each
 * successful move. Any failure sets HasErrorsOnSavingSnapshot, which RunApplication checks after
 * the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JetBrains.Application.Progress;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Profiler.Util;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Annotations;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  public class DoneStrategy : IDoneStrategy
  {
    private readonly bool myOverwrite;
    private readonly ILogger myLogger;

    /// <summary>
    /// These are the characters that may precede a final path segment; ':' covers a drive prefix
    /// such as "c:".
    /// </summary>
    private const string DirectoryChar = @"\/:";
    /// <summary>
    /// Incremented with Interlocked in GenerateNewSnapshotPath, so each call gets a distinct number
    /// even if calls overlap.
    /// </summary>
    private int mySnapshotsTaken;
    private readonly FileSystemPath mySaveSnapshotDirPath;
    private readonly string mySaveSnapshotName;
    private readonly IList<FileSystemPath> myTakenSnapshots;

    /// <summary>
    /// Returns true when sourcePath is exactly lastName, or when it ends with lastName immediately
    /// preceded by a delimiter. With "" it checks the last character: "c:\dir\" gives true and
    /// "c:\dir\file" gives false. With "..", "c:\dir\.." gives true, while "c:\dir\..x" gives false
    /// because EndsWith fails.
    /// </summary>
    private  static bool TestLastNameInPath (string sourcePath, string possibleDirectoryDelimiters, string lastName )
    {
        if ( sourcePath == lastName ) // sourcePath is just string lastName - directory for sure!
            return true;
        if ( sourcePath.Length <= lastName.Length ) //or sourcePath shorter than lastName?
            return false;
        if ( lastName.Length > 0 && !sourcePath.EndsWith(lastName) )
            return false;

        return possibleDirectoryDelimiters.Contains(sourcePath[sourcePath.Length - lastName.Length-1]);
    }


    /// <summary>
    /// Splits the path only when it does not end in a separator, "." or "..". For example,
    /// "c:\dir\a.dtp" gives directory c:\dir and name "a.dtp". "c:\dir\" keeps the whole path as
    /// the directory and leaves the name empty, so the constructor generates one.
    /// </summary>
    private void ExtractFileName([CanBeNull] string sourcePath,
        [CanBeNull] out FileSystemPath directoryPath,
        [CanBeNull] out string fileNamePath)
    {
      fileNamePath = string.Empty;
      directoryPath = null;

      if (sourcePath != null && !string.IsNullOrEmpty(sourcePath))
      {
            // A trailing quote becomes a separator. For example, c:\dir" becomes c:\dir\, which
            // the separator test then treats as a directory.
            sourcePath = sourcePath.Replace('"', '\\').Trim(' ', '\t');
            directoryPath = FileSystemPathHelper.BuildAbsolutePath(sourcePath);

            //don't even try if sourcePath=="" - because directoryPath==$PWD already
            //don't try if directoryPath is empty, it's not a path - only file name without directory
            if (!directoryPath.IsNullOrEmpty() && // it is path!

                //sourcePath could be "c:\dir\file.ext"  "%SHARED_WINDOWS_DISK%\dir-1.2.3.4\VERSION_3.cmd"
                !TestLastNameInPath(sourcePath, DirectoryChar, @"") && // it could be "c:\dir\file.ext\"
                !TestLastNameInPath(sourcePath, DirectoryChar, @".") && // it could be "c:\dir\."
                !TestLastNameInPath(sourcePath, DirectoryChar, @".."))  // it could be "c:\dir\.."
                      // but'.' and '..' it also could be file names 'c:\dir\.filename' & 'c:\dir\..another_file_name'
            {
                fileNamePath = directoryPath.Name;  // save the name as file ///dir/dir/curdir/<sourcepath>.ext
                directoryPath = directoryPath.Directory;  //$PWD                  ////dir/dir/curdir
            }
      }
    }


    /// <summary>
    /// The steps run in this order: resolve the directory, fall back to the current directory,
    /// require it to exist, pick a name, refuse an existing file unless overwrite is set, then
    /// prove the file can be created. Each of these failures throws ArgumentException.
    /// </summary>
    public DoneStrategy(string fileOrDirectoryPath, string defaultExtensionWithDot, bool overwrite)
    {
      myOverwrite = overwrite;
      myLogger = Util.Logging.Logger.GetLogger<DoneStrategy>();

      myTakenSnapshots = new List<FileSystemPath>();

      // Try to use path as directory path.
      var snapshotDirPath = FileSystemPathHelper.BuildAbsolutePathFromCommandLine(fileOrDirectoryPath);
      // An existing directory is used as is with no name, so a generated name follows. Any other
      // input is split by ExtractFileName.
      if (snapshotDirPath != null && snapshotDirPath.ExistsDirectory)
          mySaveSnapshotDirPath = snapshotDirPath;
      else
          ExtractFileName(fileOrDirectoryPath, out mySaveSnapshotDirPath, out mySaveSnapshotName);

      // Use current directory as snapshot directory if not exist.
      if (mySaveSnapshotDirPath.IsNullOrEmpty())
        mySaveSnapshotDirPath = FileSystemUtil.GetCurrentDirectory();

      // Checking for directory and write validation.
      if (!mySaveSnapshotDirPath.ExistsDirectory)
        throw new ArgumentException(
          $"The directory {mySaveSnapshotDirPath.QuoteIfNeeded()} doesn't exist");

      // Generate snapshot name.
      if (string.IsNullOrEmpty(mySaveSnapshotName))
        mySaveSnapshotName = Lifetime.Using(
          lt => mySaveSnapshotDirPath.CreateTemporaryFile(lt, defaultExtensionWithDot, "").Name);

      var savedSnapshotPath = mySaveSnapshotDirPath.Combine(mySaveSnapshotName);
      if (savedSnapshotPath.ExistsFile && !myOverwrite)
        throw new ArgumentException($"The file {savedSnapshotPath.QuoteIfNeeded()} already exists");

      try
      {
        // Creating, closing and deleting the file confirms that the location is writable.
        // FileMode.Create means that, with overwrite set, an existing file at this path is
        // truncated and then deleted here. Errors become an ArgumentException with the cause as
        // the inner exception.
        using (savedSnapshotPath.OpenStream(
          System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None)) { }

        savedSnapshotPath.DeleteFile();
      }
      catch (Exception ex)
      {
        throw new ArgumentException(
          $"Cannot create {savedSnapshotPath.QuoteIfNeeded()} file.", ex);
      }
    }

    /// <summary>
    /// The inner catch wraps move failures with the target path. The outer catch sets
    /// HasErrorsOnSavingSnapshot for every failure, including one from GenerateNewSnapshotPath, and
    /// rethrows so the caller still sees it.
    /// </summary>
    public void OnSnapshotDone(SnapshotDoneEventArgs args)
    {
      if (args == null) throw new ArgumentNullException(nameof(args));

      try
      {
        Util.Logging.Logger.LogMessage("[CustomAction] OnSnapshotDone indexFile='{0}'{1}",
          args.IndexFile, args.SnapshotIdentity.ToLog());

        var newSnapshotPath = GenerateNewSnapshotPath();

        try
        {
          // Overwrite is checked again because a numbered later file may already exist, while the
          // constructor checked only the first name.
          if (newSnapshotPath.ExistsFile && !myOverwrite)
            throw new IOException("File already exists");

          SnapshotUtil.Move(NullProgressIndicator.Create(), args.IndexFile, newSnapshotPath);
          // A path is recorded only after a successful move, so TakenSnapshotsCount counts saved
          // files, not attempts.
          myTakenSnapshots.Add(newSnapshotPath);
        }
        catch (Exception ex)
        {
          throw new Exception($"Cannot save snapshot to {newSnapshotPath.QuoteIfNeeded()}", ex);
        }
      }
      catch
      {
        HasErrorsOnSavingSnapshot = true;
        throw;
      }
    }

    public bool HasErrorsOnSavingSnapshot { get; private set; }

    /// <summary>
    /// The first call returns the base path, and later calls insert the count before the extension:
    /// snap.dtp, then snap-2.dtp, then snap-3.dtp. The counter rises even when a save fails, so
    /// numbers can skip.
    /// </summary>
    public FileSystemPath GenerateNewSnapshotPath()
    {
      var nextSnapshotsCount = Interlocked.Increment(ref mySnapshotsTaken);
      var baseSnapshotPath = mySaveSnapshotDirPath.Combine(mySaveSnapshotName);

      if (nextSnapshotsCount == 1)
        return baseSnapshotPath;

      return baseSnapshotPath.Directory.Combine(
        $"{baseSnapshotPath.NameWithoutExtension}-{nextSnapshotsCount}.{baseSnapshotPath.ExtensionNoDot}");
    }
    
    public int TakenSnapshotsCount => myTakenSnapshots.Count;
    public IEnumerable<FileSystemPath> TakenSnapshots => myTakenSnapshots;
  
    public FileSystemPath SaveSnapshotDirPath => mySaveSnapshotDirPath;

    /// <summary>
    /// A null argument is ignored here, whereas OnSnapshotDone throws for null.
    /// </summary>
    public void OnLogDone(LogDoneEventArgs args)
    {
      if (args == null) return;
      myLogger.Info(">LOG_DONE>{0}>{1}>",args.LogSource,args.LogFile.FullPath);
    }
  }
}
