/*
 * Checks that the console tools package provider zips the tools' files from the folder that holds
 * the loaded part, adds a teamcity-plugin.xml descriptor, and leaves other files out. The test
 * copies the part and two assemblies into a new temp folder and writes tool files and unrelated
 * files there. It then loads the part from that folder and finds, by reflection, the one class
 * that implements IConsoleToolsPackageProvider and carries a ShellComponentAttribute. Finally it
 * makes that class, calls CreateZip, and checks the zip's entries, the content of one of them and
 * the descriptor's root element.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using NUnit.Framework;

namespace JetBrains.dotCover.ConsoleTools.Product.Tests
{
  [TestFixture]
  public class ConsoleToolsPackageProviderTests
  {
    [Test]
    public void ZipHoldsTheConsoleToolsFilesBesideThePartAndThePluginDescriptor()
    {
      // An installed folder: the part with what it needs, the tools' files, and files that are not theirs.
      var dir = Path.Combine(Path.GetTempPath(), "console-tools-" + Path.GetRandomFileName());
      // The x64 folder must exist before the nested file is written into it.
      Directory.CreateDirectory(Path.Combine(dir, "x64"));
      // The files come from the test directory, and File.Copy throws if any of them is missing.
      foreach (var file in new[] {"041_JetBrainsdotCoverConsoleToolsPro.dll", "Platform.dll", "DotNetZip.dll"})
        File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, file), Path.Combine(dir, file));
      // readme.txt and dotCover.exe.bak are expected to be left out of the zip.
      foreach (var file in new[] {"dotCover.exe", "dotCover.exe.config", "x64/JetBrains.Profiler.Windows.Core.dll", "readme.txt", "dotCover.exe.bak"})
        File.WriteAllText(Path.Combine(dir, file), "content of " + file);

      // As the host's component container does: the shell component that provides the package, made and called.
      var part = Assembly.LoadFrom(Path.Combine(dir, "041_JetBrainsdotCoverConsoleToolsPro.dll"));
      var providerInterface = part.GetType("JetBrains.dotCover.ConsoleTools.Product.IConsoleToolsPackageProvider");
      // The attribute is matched by its type's name, and Single throws unless exactly one class
      // qualifies.
      var providerType = part.GetTypes().Single(t => providerInterface.IsAssignableFrom(t) && !t.IsInterface
        && t.GetCustomAttributes().Any(a => a.GetType().Name == "ShellComponentAttribute"));
      // true lets a non-public constructor be used.
      var provider = Activator.CreateInstance(providerType, true);
      var zipPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
      providerInterface.GetMethod("CreateZip").Invoke(provider, new object[] {zipPath});

      using (var zip = ZipFile.OpenRead(zipPath))
      {
        // Ordinal sorting fixes the order. Entry names use forward slashes, including the one in
        // x64.
        Assert.That(zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal),
          Is.EqualTo(new[] {"dotCover.exe", "dotCover.exe.config", "teamcity-plugin.xml", "x64/JetBrains.Profiler.Windows.Core.dll"}));
        using (var reader = new StreamReader(zip.GetEntry("x64/JetBrains.Profiler.Windows.Core.dll").Open()))
          Assert.That(reader.ReadToEnd(), Is.EqualTo("content of x64/JetBrains.Profiler.Windows.Core.dll"));
        // The descriptor must be well-formed XML whose root element is teamcity-plugin.
        using (var descriptor = zip.GetEntry("teamcity-plugin.xml").Open())
          Assert.That(XDocument.Load(descriptor).Root.Name.LocalName, Is.EqualTo("teamcity-plugin"));
      }
      File.Delete(zipPath);
      Directory.Delete(dir, true);
    }
  }
}
