/*
 * Compiles a small payload program at test time, zips it as the content, writes a header beside
 * it, then builds the single-exe project with both passed as MSBuild properties and runs the
 * result under Mono. The first run checks that the header's text is printed, that the arguments
 * reach the payload and that the payload's exit code comes back. The second run checks the same
 * exit code after the unpacked copy in the temp folder has been cut short. Each test records its
 * folder in myDir so that TearDown can delete it.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using JetBrains.dotMemory.ConsoleSingleExe;
using Microsoft.CSharp;
using NUnit.Framework;

namespace JetBrains.dotMemory.ConsoleSingleExe.Tests
{
  [TestFixture]
  public class ConsoleSingleExeRunnerTests
  {
    /// <summary>
    /// Standard output is read to its end before standard error, so the returned text is all of
    /// stdout followed by all of stderr, not interleaved.
    /// </summary>
    private static string Run(string file, string args, string workDir, out int exitCode)
    {
      var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = workDir };
      using (var process = Process.Start(info))
      {
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        exitCode = process.ExitCode;
        return output;
      }
    }

    private string myDir;

    [TearDown]
    public void TearDown() => Directory.Delete(myDir, true);

    [Test]
    public void PackedPayloadRunsWithArgumentsAndHandsBackItsExitCode()
    {
      var dir = myDir = Path.Combine(Path.GetTempPath(), "single-exe-" + Path.GetRandomFileName());
      Directory.CreateDirectory(dir);

      var payload = Path.Combine(dir, "payload.exe");
      // The payload prints its arguments joined by "+" and returns 42, so the arguments "one two"
      // give "payload got one+two".
      var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(
        new CompilerParameters { GenerateExecutable = true, OutputAssembly = payload },
        "class P { static int Main(string[] a) { System.Console.WriteLine(\"payload got \" + string.Join(\"+\", a)); return 42; } }");
      Assert.That(compiled.Errors.HasErrors, Is.False);

      var content = Path.Combine(dir, "content.zip");
      using (var zip = ZipFile.Open(content, ZipArchiveMode.Create))
        zip.CreateEntryFromFile(payload, "payload.exe");
      var header = Path.Combine(dir, "header.bin");
      using (var writer = new BinaryWriter(File.Create(header)))
        new SingleExeStuffHeader(Path.GetFileName(dir), "payload.exe", "Packed greeting").WriteTo(writer);

      // Packed the way the README says: the part's project built with the header and content named.
      var project = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory,
        "../../../../../047_JetBrainsdotMemoryConsoleSingleE/047_JetBrainsdotMemoryConsoleSingleE.csproj"));
      var output = Path.Combine(dir, "out");
      // The intermediate output goes under the test folder, so TearDown removes it too.
      Run("dotnet", $"build \"{project}\" -p:StuffHeader=\"{header}\" -p:StuffContent=\"{content}\" -o \"{output}\" -p:IntermediateOutputPath=\"{dir}/obj/\"", dir, out var buildCode);
      Assert.That(buildCode, Is.EqualTo(0));

      var text = Run("mono", $"\"{Path.Combine(output, "047_JetBrainsdotMemoryConsoleSingleE.exe")}\" one two", dir, out var exitCode);

      Assert.That(exitCode, Is.EqualTo(42));
      Assert.That(text, Does.StartWith("Packed greeting"));
      Assert.That(text, Does.Contain("~~~~~~~~~~~~~~~").And.Contain("payload got one+two"));

      // A file that an interrupted earlier run left cut short is unpacked again.
      var unpacked = Path.Combine(Path.GetTempPath(), "JetBrains", "payload.exe", Path.GetFileName(dir), "payload.exe");
      // OpenWrite keeps the existing bytes, and SetLength(100) shrinks the file to 100 bytes; the
      // exit code of 42 then shows the payload ran whole.
      using (var file = File.OpenWrite(unpacked))
        file.SetLength(100);
      Run("mono", $"\"{Path.Combine(output, "047_JetBrainsdotMemoryConsoleSingleE.exe")}\" again", dir, out exitCode);
      Assert.That(exitCode, Is.EqualTo(42));
    }
  }
}
