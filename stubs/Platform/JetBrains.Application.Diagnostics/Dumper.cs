// Stand-in for the platform's internal dumps: what the writer writes goes to a new file in the temporary folder, which
// is then opened in Notepad where there is one (Windows).
using System;
using System.Diagnostics;
using System.IO;

namespace JetBrains.Application.Diagnostics
{
  public static class Dumper
  {
    /// <summary>Writes the dump to a new temporary file with the extension (".md", ".txt") and opens it.</summary>
    /// <summary>Writes the dump to a new temporary text file and opens it.</summary>
    public static void DumpToNotepad(Action<StreamWriter> write) => DumpToNotepad(write, ".txt");

    public static void DumpToNotepad(Action<StreamWriter> write, string extension)
    {
      var path = Path.Combine(Path.GetTempPath(), "Dump-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + extension);
      using (var writer = new StreamWriter(path))
        write(writer);
      if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
        Process.Start("notepad.exe", "\"" + path + "\"");
    }
  }
}
