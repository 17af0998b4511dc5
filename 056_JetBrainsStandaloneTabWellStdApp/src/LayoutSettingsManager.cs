/*
 * Persists the main window's state and position and a tool-window layout string as three files in
 * the user's non-roaming settings folder. State and position are stored as binary values through
 * SafeFileThrowAwayAccess, and defaults are returned when loading supplies nothing. The layout is
 * re-read from its file on each GetLayout call. The last string loaded or saved is kept in memory
 * as a fallback, and opening the layout file is retried with doubling delays.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript;
using JetBrains.Application.Environment.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Settings;
using JetBrains.Util;
using JetBrains.Util.FilePersistence;
using JetBrains.Util.Logging;

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  [ShellComponent]
  public class LayoutSettingsManager : ILayoutSettingsManager
  {
    private const string MainWindowStateFileName = "winstate.prm";
    private const string MainWindowPositionFileName = "winpos.prm";
    private const string ToolWindowsLayoutFileName = "ToolWindowsLayout.xml";

    private const int DefaultWindowPositionX = 0;
    private const int DefaultWindowPositionY = 0;
    private const int DefaultWindowWidth = 1024;
    private const int DefaultWindowHeight = 768;

    private readonly FileSystemPath mySettingsFolder;
    private readonly SafeFileThrowAwayAccess myStateFile;
    private readonly SafeFileThrowAwayAccess myPositionFile;
    private readonly FileSystemPath myLayoutFilePath;

    /// <summary>
    /// Last layout read from the file or passed to SaveLayout; returned ahead of DefaultLayout when
    /// the file can't be used.
    /// </summary>
    private string myCurrentLayout;

    public LayoutSettingsManager([NotNull] Lifetime lifetime, [NotNull] ProductSettingsLocation productSettingsLocation)
    {
      if (productSettingsLocation == null)
        throw new ArgumentNullException("productSettingsLocation");

      ApplyLayout = new SimpleSignal(lifetime, "ApplyLayoutSignal");
      mySettingsFolder = productSettingsLocation.GetUserSettingsNonRoamingDir(ApplicationHostDetails.All);

      myStateFile = new SafeFileThrowAwayAccess(mySettingsFolder.Combine(MainWindowStateFileName));
      myPositionFile = new SafeFileThrowAwayAccess(mySettingsFolder.Combine(MainWindowPositionFileName));
      myLayoutFilePath = mySettingsFolder.Combine(ToolWindowsLayoutFileName);
    }

    protected virtual string DefaultLayout => "";
    public virtual WindowState DefaultWindowState => WindowState.Normal;

    /// <summary>
    /// Origin at (0, 0) relative to the main window, with a size of 1024 by 768; used when no saved
    /// position loads.
    /// </summary>
    public virtual OwnedDialogPosition GetDefaultWindowPosition()
    {
      return new OwnedDialogPosition(
        new PointRelativeToMainWindow {Value = new Vector(DefaultWindowPositionX, DefaultWindowPositionY)},
        new Size(DefaultWindowWidth, DefaultWindowHeight));
    }

    public virtual string GetLayout()
    {
      // If the path is not absolute, or the folder or file is missing, the file read is skipped
      // and the cached layout is returned, or DefaultLayout if nothing is cached.
      if (!myLayoutFilePath.IsAbsolute)
        return myCurrentLayout ?? DefaultLayout;
      if (!mySettingsFolder.ExistsDirectory)
        return myCurrentLayout ?? DefaultLayout;
      if (!myLayoutFilePath.ExistsFile)
        return myCurrentLayout ?? DefaultLayout;

      string layout = null;
      OpenLayoutStream(FileMode.Open, FileAccess.Read, FileShare.Read, stream =>
      {
        using (var reader = new StreamReader(stream, Encoding.UTF8))
          layout = reader.ReadToEnd();

        myCurrentLayout = layout;
      });
      // layout stays null when every open attempt fails, so the cached value or the default is
      // returned instead.
      return layout ?? myCurrentLayout ?? DefaultLayout;
    }

    public virtual void SaveLayout([NotNull] string layout)
    {
      if (layout == null) throw new ArgumentNullException("layout");
      // Cached before the write so that GetLayout can still return it if the file can't be written
      // or reached.
      myCurrentLayout = layout;
      // Errors here, including a relative path, are logged silently rather than thrown to the
      // caller.
      Logger.CatchSilent(() =>
      {
        if (!myLayoutFilePath.IsAbsolute)
          throw new InvalidOperationException("The path is not absolute").WithSensitiveData("Path", myLayoutFilePath.FullPath);
        if (!mySettingsFolder.ExistsDirectory)
          mySettingsFolder.CreateDirectory();
        // FileMode.Create truncates any previous layout; FileShare.None makes concurrent opens of
        // the file fail while it is being written, so they retry.
        OpenLayoutStream(FileMode.Create, FileAccess.Write, FileShare.None, stream =>
        {
          using (var writer = new StreamWriter(stream, Encoding.UTF8))
            writer.Write(layout);
        });
      });
    }

    private void OpenLayoutStream(FileMode mode, FileAccess access, FileShare share, [InstantHandle] Action<Stream> action)
    {
      var requestedAt = Environment.TickCount;
      const int maxTimeout = 512;
      const int initialTimeout = 8;

      var timeout = initialTimeout;
      // Retries until more than 512 ms have passed. Sleeps of 8, 16, 32, 64, 128 and 256 ms total
      // 504 ms, so seven attempts fit before the next 512 ms sleep ends the loop.
      while (Environment.TickCount - requestedAt <= maxTimeout)
      {
        try
        {
          using (var stream = myLayoutFilePath.OpenStream(mode, access, share))
          {
            // The action's own errors are caught by Logger.Catch, and the method returns after the
            // first stream that opens.
            Logger.Catch(() => action(stream));
            return;
          }
        }
        catch (Exception e)
        {
          Logger.LogExceptionSilently(e);
        }

        Thread.Sleep(timeout);
        timeout <<= 1;
      }

      Logger.LogExceptionSilently(new InvalidOperationException($"Could not open file {myLayoutFilePath.FullPath} for {access}."));
    }

    public WindowState GetMainWindowState()
    {
      var state = DefaultWindowState;
      // Stored as the enum's int value; if Load never calls the reader, DefaultWindowState is
      // returned.
      myStateFile.Load(reader => state = (WindowState) reader.ReadInt32());
      return state;
    }

    public void SaveMainWindowState(WindowState state)
    {
      myStateFile.Save(w => w.Write((int) state));
    }

    public OwnedDialogPosition GetMainWindowPosition()
    {
      var position = GetDefaultWindowPosition();
      // The four doubles must be read in the order SaveMainWindowPosition writes them: x, y,
      // width, height.
      myPositionFile.Load(reader =>
      {
        // PointRelativeToMainWindow
        var x = reader.ReadDouble();
        var y = reader.ReadDouble();

        // Size
        var width = reader.ReadDouble();
        var height = reader.ReadDouble();

        position = new OwnedDialogPosition(new PointRelativeToMainWindow {Value = new Vector(x, y)}, new Size(width, height));
      });
      return position;
    }

    public void SaveMainWindowPosition(OwnedDialogPosition position)
    {
      myPositionFile.Save(writer =>
      {
        writer.Write(position.CenterLocation.Value.X);
        writer.Write(position.CenterLocation.Value.Y);
        writer.Write(position.Size.Width);
        writer.Write(position.Size.Height);
      });
    }

    public ISimpleSignal ApplyLayout { get; private set; }
  }
}
