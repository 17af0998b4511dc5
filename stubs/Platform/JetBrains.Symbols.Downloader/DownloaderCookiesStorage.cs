// Stand-in for the platform's store of the symbol servers' cookies: kept in a file of the product's settings folder,
// read when the store is made and written after each download.
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using JetBrains.Application.Environment.Components;
using JetBrains.Util;

namespace JetBrains.Symbols.Downloader
{
  public class DownloaderCookiesStorage
  {
    private FileSystemPath myPath;

    public DownloaderCookiesStorage(ProductSettingsLocation settingsLocation)
    {
      LoadCookies(settingsLocation.GetUserSettingsNonRoamingDir(ApplicationHostDetails.All) / "SymbolDownloaderCookies.dat");
    }

    public CookieContainer Cookies { get; private set; } = new CookieContainer();

    /// <summary>Writes the cookies that the servers have set.</summary>
    public void Save() => SaveCookies();

    protected virtual void LoadCookies(FileSystemPath path)
    {
      myPath = path;
      if (!File.Exists(path.FullPath))
        return;
      using (var stream = File.OpenRead(path.FullPath))
        Cookies = (CookieContainer) new BinaryFormatter().Deserialize(stream);
    }

    protected virtual void SaveCookies()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(myPath.FullPath));
      using (var stream = File.Create(myPath.FullPath))
        new BinaryFormatter().Serialize(stream, Cookies);
    }
  }
}
