using System;
using System.IO;
using JetBrains.Application.Components;
using JetBrains.Util;

namespace VisualStudioBackend.Tests
{
  /// <summary>The catalog of the backend's assembly as its host makes it, for the environment zone given.</summary>
  public static class BackendCatalog
  {
    public static ComponentCatalog Create(Type environmentZone)
    {
      var folder = Path.Combine(Path.GetTempPath(), "019-backend-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      var backend = typeof(JetBrains.Platform.VisualStudio.Backend.Wire.FrontToBackWireInterop).Assembly.Location;
      File.Copy(backend, Path.Combine(folder, Path.GetFileName(backend)));
      return ComponentCatalog.Create(FileSystemPath.Parse(folder), null, environmentZone);
    }
  }
}
