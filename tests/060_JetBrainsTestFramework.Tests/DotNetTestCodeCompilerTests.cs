/*
 * Checks how a .NET SDK download is picked for a test target framework, and the order in which the
 * compiler checks a solution folder. The first test runs only on Linux x64, because the expected
 * archive names carry that platform. The second test fills an empty temporary folder one file at a
 * time, so that each check fails in turn and the later ones can be reached.
 */
using System;
using System.IO;
using JetBrains.Build.Helpers.Msbuild;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.TestCompiler;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class DotNetTestCodeCompilerTests
  {
    [Test]
    public void TargetFrameworkGivesTheSdkArchiveAndMoniker()
    {
      // Assume makes the test inconclusive on other platforms instead of failing, since every
      // expected file name below is specific to Linux x64.
      Assume.That(PlatformUtil.RuntimePlatform == PlatformUtil.Platform.Linux && ProcessorUtil.NativeArchitecture == ProcessorArchitecture.AMD64);

      // With UseAppropriateVersion the 2.1 framework gets a 2.1 SDK archive, while the default
      // options on the next line give the 3.1.100 archive for the same framework.
      Assert.That(DotNetSdkSource.DeduceStable(TestTargetFramework.NetCoreApp21, DotNetSdkSource.Options.UseAppropriateVersion).FileName,
        Is.EqualTo("dotnet-sdk-2.1.607-linux-x64.tar.gz"));
      Assert.That(DotNetSdkSource.DeduceStable(TestTargetFramework.NetCoreApp21).FileName, Is.EqualTo("dotnet-sdk-3.1.100-linux-x64.tar.gz"));
      Assert.That(TestTargetFramework.Mono60.ToCompileTargetFrameworkName(), Is.EqualTo("net461"));
      Assert.That(TestTargetFramework.Mono60.ToPride(), Is.EqualTo(TestTargetFrameworkPride.Mono));
    }

    [Test]
    public void CompileNeedsTheSolutionAndItsNuGetConfigBeforeAnyDownload()
    {
      Lifetime.Using(lifetime =>
      {
        var folder = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "dotnet-compile");
        var solution = folder / "App.sln";
        var compiler = new DotNetTestCodeCompiler(lifetime);
        Func<DotNetTestCodeCompiler.CompileResult> compile = () =>
          compiler.Compile(solution, TestTargetFramework.NetCoreApp31, ProcessorArchitecture.AMD64, InvokeMsbuild.WellKnownConfiguration.Release);

        // Each check is reached only after the one before it passes: first the solution file must
        // exist, then a nuget.config beside it.
        Assert.That(() => compile(), Throws.InstanceOf<FileNotFoundException>().With.Message.Contains("App.sln"));
        solution.WriteAllText("");
        Assert.That(() => compile(), Throws.InstanceOf<FileNotFoundException>().With.Message.Contains("nuget.config"));
        (folder / "nuget.config").WriteAllText("<configuration><packageSources><add key='a' value='http://other/' /></packageSources></configuration>");
        // A nuget.config whose packageSources lacks a clear element is rejected, and the message
        // names it.
        Assert.That(() => compile(), Throws.InstanceOf<FormatException>().With.Message.Contains("clear"));
        // The nuget.config still lacks clear here, yet an ArgumentException comes back instead of
        // a FormatException, which shows the configuration is checked before the config file's
        // content.
        Assert.That(() => compiler.Compile(solution, TestTargetFramework.NetCoreApp31, ProcessorArchitecture.AMD64, InvokeMsbuild.WellKnownConfiguration.Build),
          Throws.ArgumentException);
      });
    }
  }
}
