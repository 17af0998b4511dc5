/*
 * Runs the icon generator executable under mono against a temporary bin folder. It checks the
 * files written, the byte content of one rendered icon, the Kotlin class and module text, that an
 * unchanged assembly is skipped while a newer one is regenerated, and the exit code when the
 * arguments or the folder are missing. Each test copies its inputs into a new random folder and
 * deletes it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Host.IconGenerator.Tests
{
  [TestFixture]
  public class IconGeneratorTests
  {
    /// <summary>
    /// myBin and myOut are siblings under one random temp folder; only myBin is created, and myOut
    /// is left to the generator.
    /// </summary>
    private string myBin;
    private string myOut;

    [SetUp]
    public void MakeBinFolder()
    {
      // A bin folder as the generator meets it: the sample assembly, its catalog file and what it refers to.
      var dir = Path.Combine(Path.GetTempPath(), "icon-generator-" + Path.GetRandomFileName());
      myBin = Path.Combine(dir, "bin");
      myOut = Path.Combine(dir, "out");
      Directory.CreateDirectory(myBin);
      foreach (var file in new[] {"IconPacksSample.dll", "IconPacksSample.JetMetadata", "Platform.dll"})
        File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, file), Path.Combine(myBin, file));
    }

    /// <summary>
    /// Deleting the parent removes both bin and out.
    /// </summary>
    [TearDown]
    public void DeleteBinFolder() => Directory.Delete(Path.GetDirectoryName(myBin), true);

    private static string Generate(out int exitCode, params string[] args)
    {
      var exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "069_JetBrainsMelbeTraHostIconGenerat.exe");
      // Each argument is wrapped in quotes so a path with spaces passes as one argument.
      var info = new ProcessStartInfo("mono", string.Join(" ", new[] {exe}.Concat(args).Select(a => "\"" + a + "\"")))
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
      using (var process = Process.Start(info))
      {
        // Standard output and then standard error are joined into one string that the tests search
        // and use as a failure message.
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        exitCode = process.ExitCode;
        return output;
      }
    }

    [Test]
    public void WritesTheIconsKotlinClassesAndModuleOfTheCatalogsAssemblies()
    {
      var output = Generate(out var exitCode, myBin, myOut);

      Assert.That(exitCode, Is.EqualTo(0), output);
      Assert.That(output, Does.Not.Contain("Skipped"), "only the catalog's assemblies are loaded");
      // Paths are made relative to myOut and sorted ordinally, so uppercase sorts first:
      // "MelbeTraAlphaIcons.kt" comes before "melbetra/...", and "melbetra-icons.iml" comes last.
      var written = Directory.GetFiles(myOut, "*", SearchOption.AllDirectories).Select(f => f.Substring(myOut.Length + 1)).OrderBy(f => f, StringComparer.Ordinal);
      Assert.That(written, Is.EqualTo(new[]
      {
        "IconPacksSample/MelbeTraAlphaIcons.kt",
        "IconPacksSample/MelbeTraBetaIcons.kt",
        "IconPacksSample/melbetra/Alpha/Run.png",
        "IconPacksSample/melbetra/Alpha/Run@2x.png",
        "IconPacksSample/melbetra/Alpha/Run@2x_dark.png",
        "IconPacksSample/melbetra/Alpha/Run_dark.png",
        "IconPacksSample/melbetra/Alpha/Stop_Color.png",
        "IconPacksSample/melbetra/Beta/Graph.png",
        "IconPacksSample/melbetra/Beta/Graph@2x_dark.png",
        "melbetra-icons.iml",
      }));
      // One rendered icon is compared byte for byte with the expected resource.
      Assert.That(File.ReadAllBytes(Path.Combine(myOut, "IconPacksSample/melbetra/Alpha/Run@2x_dark.png")),
        Is.EqualTo(RenderedIcons_ByPackResourceNameHash_4299782FF2C6771218EBACEF8AC3A4EA.Run__SymbolsVs11GrayDark__png__x2));
      // Run appears in the Kotlin class, but Stop does not, even though Stop_Color.png is written.
      Assert.That(File.ReadAllText(Path.Combine(myOut, "IconPacksSample/MelbeTraAlphaIcons.kt")),
        Does.Contain("class MelbeTraAlphaIcons {").And.Contain("val Run = IconLoader.getIcon(\"/melbetra/Alpha/Run.png\")").And.Not.Contain("Stop"));
      Assert.That(File.ReadAllText(Path.Combine(myOut, "melbetra-icons.iml")),
        Does.Contain("<sourceFolder url=\"file://$MODULE_DIR$/IconPacksSample\" isTestSource=\"false\" />"));
    }

    [Test]
    public void SkipsAnAssemblyWhoseIconsAreUpToDateAndRegeneratesANewerOne()
    {
      Generate(out _, myBin, myOut);
      var icon = Path.Combine(myOut, "IconPacksSample/melbetra/Alpha/Run.png");
      // Deleting an icon shows whether the next run rewrites the output.
      File.Delete(icon);

      var output = Generate(out var exitCode, myBin, myOut);

      Assert.That(exitCode, Is.EqualTo(0), output);
      Assert.That(output, Does.Contain("IconPacksSample.dll is up-to-date"));
      // The icon is still missing, which proves the unchanged assembly was skipped.
      Assert.That(File.Exists(icon), Is.False);

      // Setting the assembly's write time a minute ahead makes it newer than the output, which
      // forces regeneration.
      File.SetLastWriteTimeUtc(Path.Combine(myBin, "IconPacksSample.dll"), DateTime.UtcNow.AddMinutes(1));
      output = Generate(out exitCode, myBin, myOut);

      Assert.That(output, Does.Contain("* Generating icons from"));
      Assert.That(File.Exists(icon), Is.True);
      // Only one folder remains in out, because the old output was removed before writing.
      Assert.That(Directory.GetDirectories(myOut), Has.Length.EqualTo(1), "the old output is deleted");
    }

    [Test]
    public void EndsWithOneWithoutBothArgumentsOrWithoutTheBinFolder()
    {
      // Passing only the bin folder, without the output folder, makes the generator print an
      // exception and end with 1.
      Assert.That(Generate(out var exitCode, myBin), Does.StartWith("Exception: "));
      Assert.That(exitCode, Is.EqualTo(1));

      Assert.That(Generate(out exitCode, Path.Combine(myBin, "missing"), myOut), Does.StartWith("Exception: "));
      Assert.That(exitCode, Is.EqualTo(1));
    }
  }
}
