// Stand-in for the platform's download service of the symbols subsystem: fetches a file from a symbol server over HTTP
// with the servers' cookies, and logs a failure to the symbols log.
using System;
using System.Net;
using JetBrains.Application.Communication;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Util;

namespace JetBrains.Symbols.Downloader
{
  public class DownloadServiceImpl
  {
    private readonly DownloaderCookiesStorage myCookiesStorage;
    private readonly IPdbSpecificLogger myLogger;

    public DownloadServiceImpl(DownloaderCookiesStorage downloaderCookiesStorage, IPdbSpecificLogger pdbSpecificLogger,
                               WebProxySettingsReader proxySettings, IThreading threading, EulaDialog eulaDialog)
    {
      myCookiesStorage = downloaderCookiesStorage;
      myLogger = pdbSpecificLogger;
    }

    /// <summary>Downloads the file at the address to the local path; the task's name is for reading only.</summary>
    public virtual DownloadStatus DownloadFile(Uri uri, FileSystemPath local, string taskName, IProgressIndicator indicator)
    {
      var request = (HttpWebRequest) WebRequest.Create(uri);
      request.CookieContainer = myCookiesStorage.Cookies;
      try
      {
        using (var response = request.GetResponse())
        using (var source = response.GetResponseStream())
        using (var target = System.IO.File.Create(local.FullPath))
          source.CopyTo(target);
        myCookiesStorage.Save();
        return new DownloadStatus(true);
      }
      catch (WebException exception)
      {
        myLogger.LogFailure("Downloading {0} failed: {1}", uri, exception.Message);
        return new DownloadStatus(false, exception.Message);
      }
    }
  }
}
