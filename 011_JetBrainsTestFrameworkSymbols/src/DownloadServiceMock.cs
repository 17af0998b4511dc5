/*
 * Replaces the symbol download service in tests. A test registers each expected URL with a status
 * and a local file. Each download request consumes that entry and copies the file into place only
 * when the status reports success. A request for an unregistered URL fails the test.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Symbols;
using JetBrains.Symbols.Downloader;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Symbols
{
  [ShellComponent]
  public class DownloadServiceMock : DownloadServiceImpl
  {
    /// <summary>
    /// Entries are one-shot: DownloadFile removes each one after use, so a second request for the
    /// same URL fails the test.
    /// </summary>
    private readonly IDictionary<Uri, Pair<DownloadStatus, FileSystemPath>> myMock =
      new Dictionary<Uri, Pair<DownloadStatus, FileSystemPath>>();

    public DownloadServiceMock(DownloaderCookiesStorage downloaderCookiesStorage,
                               IPdbSpecificLogger pdbSpecificLogger, WebProxySettingsReader proxySettings,
                               IThreading threading, EulaDialog eulaDialog)
      : base(downloaderCookiesStorage, pdbSpecificLogger, proxySettings, threading, eulaDialog)
    {
    }

    public void AddMockedUrl(Uri uri, DownloadStatus result, FileSystemPath localSubstitution)
    {
      // Registering the same URL twice throws, because Dictionary.Add rejects duplicate keys.
      myMock.Add(uri, Pair.Of(result, localSubstitution));
    }

    public override DownloadStatus DownloadFile(Uri uri, FileSystemPath local, string taskName,
                                                IProgressIndicator indicator)
    {
      if (!myMock.ContainsKey(uri))
        Assert.Fail("Request to download not recorded url: " + uri);

      var value = myMock[uri];
      myMock.Remove(uri);

      var result = value.First;
      if (!result.Succeded)
        return value.First;

      value.Second.CopyFile(local, true);
      return value.First;
    }
  }
}
