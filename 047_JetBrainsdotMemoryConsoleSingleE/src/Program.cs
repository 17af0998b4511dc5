/*
 * Runs a program packed inside this executable. After a runtime version check, Run reads a header
 * resource, unzips a content resource into a temp folder, and executes the unpacked entry assembly
 * in a new AppDomain with the original arguments. The process always ends through
 * Environment.Exit, with the entry assembly's exit code or -1 on failure.
 */
#nullable enable
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace JetBrains.dotMemory.ConsoleSingleExe
{
  public sealed class ConsoleSingleExeRunner
  {
    public static readonly string AssemblyName = typeof(ConsoleSingleExeRunner).Assembly.GetName().Name;

    [STAThread]
    public static void Main(string[] args)
    {
      CheckPrerequisities();
      Run(args);
    }

    private static void CheckPrerequisities()
    {
      // If the running CLR version is below this fixed threshold, the message is printed and the
      // process exits with -1 before any resource is read.
      var v461 = Version.Parse("4.0.30319.42000");
      if (Environment.Version < v461)
      {
        Console.WriteLine(@"The .NET Framework 4.6.1 or higher is required.");
        Environment.Exit(-1);
      }
    }

    private static void Run(string[] args)
    {
      try
      {
        var headerStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ConsoleSingleExeRunner), "Stuff.Header");
        if (headerStream == null)
          throw new InvalidOperationException("Stuff header not found.");

        SingleExeStuffHeader header;
        using (var reader = new BinaryReader(headerStream, System.Text.Encoding.UTF8))
        {
          header = SingleExeStuffHeader.ReadFrom(reader);
          Console.WriteLine(header.Greeting);
        }

        // For example, entry file A.exe and unique name X unpack into %TEMP%\JetBrains\A.exe\X, so
        // each UniqueName gets its own folder and a repeated run reuses it.
        var dstPathBase = Path.Combine(Path.GetTempPath(), @"JetBrains", header.EntryAssemblyFile, header.UniqueName);

        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(ConsoleSingleExeRunner), "Stuff.Content");
        if (stream == null)
          throw new InvalidOperationException("Stuff content not found.");

        using (stream)
          UnpackSelf(stream, dstPathBase, header.Greeting.Length);

        // The base directory is set to the unpacked folder so the new domain probes the entry
        // assembly's dependencies there.
        var setup = new AppDomainSetup
        {
          ApplicationBase = dstPathBase, 
        };

        var domain = AppDomain.CreateDomain("StuffHost", AppDomain.CurrentDomain.Evidence, setup);
        var exitCode = domain.ExecuteAssembly(Path.Combine(dstPathBase, header.EntryAssemblyFile), args);
        Environment.Exit(exitCode);
      }
      catch (Exception ex)
      {
        // The blank line ends any partial progress line before the exception goes to standard
        // error.
        Console.WriteLine();
        Console.Error.WriteLine(ex);
        Environment.Exit(-1);
      }
    }

    private static void UnpackSelf(Stream stream, string dstPath, int progressLength)
    {
      if (progressLength < 3)
        progressLength = 3;

      Directory.CreateDirectory(dstPath);

      using (var zip = new System.IO.Compression.ZipArchive(stream))
      {
        if (zip.Entries.Count == 0)
          throw new InvalidOperationException("There is no stuff.");

        // Each entry prints the change in rounded position. For example, width 10 over 4 entries
        // prints 2, 3, 3, 2 tildes, because Math.Round rounds halves to even, and these add up to
        // the full width.
        var step = (double)progressLength / zip.Entries.Count;
        var progress = (double)0;
        foreach (var entry in zip.Entries)
        {
          var path = entry.FullName;
          var fileName = Path.Combine(dstPath, path);

          // Files already present in full are kept untouched, which is what makes reuse of an earlier
          // extraction cheap.
          var fileInfo = new FileInfo(fileName);
          if (!fileInfo.Exists || fileInfo.Length != entry.Length)
          {
            var dstFolder = Path.GetDirectoryName(fileName);
            Directory.CreateDirectory(dstFolder);
            // The copy goes to a uniquely named temp file and is then moved into place, so a
            // partial copy never sits under the real name.
            var tempFileName = fileName + "." + Guid.NewGuid().ToString("N") + ".tmp";
            using (var compressed = entry.Open())
            using (var uncompressed = File.Create(tempFileName))
              compressed.CopyTo(uncompressed);
            if (fileInfo.Exists)
              File.Delete(fileName);
            try
            {
              File.Move(tempFileName, fileName);
            }
            catch (IOException) when (File.Exists(fileName))
            {
              File.Delete(tempFileName);
            }
          }

          var newProgress = progress + step;
          Console.Write(new string('~', (int)(Math.Round(newProgress) - Math.Round(progress))));
          progress = newProgress;
        }
      }

      Console.WriteLine();
    }
  }
}
