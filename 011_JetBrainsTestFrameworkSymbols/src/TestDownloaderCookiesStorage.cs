/*
 * Gives tests a downloader cookie store whose cookie loading and saving are overridden as empty
 * methods, so this class reads and writes no cookie file.
 */
using JetBrains.Application;
using JetBrains.Application.Environment.Components;
using JetBrains.Symbols.Downloader;
using JetBrains.Util;

namespace JetBrains.TestFramework.Symbols
{
  [ShellComponent]
  public class TestDownloaderCookiesStorage : DownloaderCookiesStorage
  {
    public TestDownloaderCookiesStorage(ProductSettingsLocation settingsLocation)
      : base(settingsLocation)
    {
    }

    protected override void LoadCookies(FileSystemPath path)
    {
    }

    protected override void SaveCookies()
    {
    }
  }
}
