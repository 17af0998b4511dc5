using System;
using System.IO;
using JetBrains.Application.Components;
using JetBrains.Util;

namespace VisualStudioBackend.Tests
{
  /// <summary>The catalog of the backend's assembly as its host makes it, for the environment zone given.</summary>
  public static class BackendCatalog
  {
    /// <summary>The folder that holds the backend's assembly alone, made once a run and deleted when the run ends.</summary>
    private static readonly Lazy<string> ourFolder = new Lazy<string>(() =>
    {
      var folder = Path.Combine(Path.GetTempPath(), "019-backend-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      var backend = typeof(JetBrains.Platform.VisualStudio.Backend.Wire.FrontToBackWireInterop).Assembly.Location;
      File.Copy(backend, Path.Combine(folder, Path.GetFileName(backend)));
      EventHandler delete = (sender, args) =>
      {
        if (Directory.Exists(folder))
          Directory.Delete(folder, true);
      };
      AppDomain.CurrentDomain.ProcessExit += delete;
      AppDomain.CurrentDomain.DomainUnload += delete;
      return folder;
    });

    public static ComponentCatalog Create(Type environmentZone) =>
      ComponentCatalog.Create(FileSystemPath.Parse(ourFolder.Value), null, environmentZone);
  }
}
