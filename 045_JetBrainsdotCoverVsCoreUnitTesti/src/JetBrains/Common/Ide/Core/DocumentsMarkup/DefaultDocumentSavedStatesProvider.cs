/*
 * Watches one file through the file system tracker for as long as the given lifetime lasts. On
 * each change that concerns the file while it exists, it reads the whole file and computes its
 * SHA-1 checksum. It then passes the path and checksum to the caller's handler. A read that fails
 * with an IOException is logged as a warning, and that change produces no event.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.FileSystemTracker;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model;
using JetBrains.dotCover.Workspace.Contract.DocumentsMarkup;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Debug;
using JetBrains.Util;

namespace JetBrains.Common.Ide.Core.DocumentsMarkup
{
  /// <summary>
  /// Follows the saved state of a file on disk: each time the file changes there, the handler gets
  /// the SHA-1 checksum of its bytes.
  /// </summary>
  public class DefaultDocumentSavedStatesProvider
  {
    private readonly ILogger myLogger;
    private readonly IFileSystemTracker myFileSystemTracker;
    private readonly IDocumentChecksumsCalculator myDocumentChecksumsCalculator;

    public DefaultDocumentSavedStatesProvider(ILogger logger, IFileSystemTracker fileSystemTracker,
      IDocumentChecksumsCalculator documentChecksumsCalculator)
    {
      myLogger = logger;
      myFileSystemTracker = fileSystemTracker;
      myDocumentChecksumsCalculator = documentChecksumsCalculator;
    }

    public virtual void AdviceSavedStateChanges(Lifetime lifetime, FileSystemPath filePath,
      Action<SavedStateChangedEventArgs> handler)
    {
      // The cookie is released when the lifetime terminates, so the path stays advised exactly as
      // long as the subscription below lasts.
      var cookie = myFileSystemTracker.AdviseFileChanges(filePath);
      lifetime.OnTermination(() => myFileSystemTracker.UnadviseChanges(new[] {cookie}));
      myFileSystemTracker.Changed.Advise(lifetime, change =>
      {
        // A change event is ignored unless one of its deltas matches this path; a file that is
        // gone also produces no event.
        if (!change.Deltas.Any(delta => delta.FindChangeDelta(filePath) != null) || !filePath.ExistsFile)
          return;

        // A file still being written is read on its next change.
        byte[] hash;
        try
        {
          using var stream = File.OpenRead(filePath.FullPath);
          hash = myDocumentChecksumsCalculator.Checksum(stream, HashAlgorithms.Sha1);
        }
        catch (IOException e)
        {
          myLogger.Warn(e, "Can't read the saved file " + filePath);
          return;
        }
        // The algorithm named in the checksum matches the one used to compute the hash, SHA-1 in
        // both places.
        handler(new SavedStateChangedEventArgs(filePath, new DocumentChecksum(HashAlgorithms.Sha1, hash)));
      });
    }
  }
}
