// Stand-in for the incremental builder's check of a copy: a copy that skips unchanged files is consistent when the
// copy's time is the source's, any other when the copy is not older than the source.
using System;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling
{
  public static class FilesUtil
  {
    public static bool AreFilesConsistent(bool skipUnchangedFiles, FileSystemPath source, FileSystemPath destination,
      DateTime sourceTimestamp, DateTime destinationTimestamp) =>
      skipUnchangedFiles ? destinationTimestamp == sourceTimestamp : destinationTimestamp >= sourceTimestamp;
  }
}
