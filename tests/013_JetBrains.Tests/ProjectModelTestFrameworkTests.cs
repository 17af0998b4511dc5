/*
 * Exercises parts of the project-model test framework inside its test shell: the resolver of
 * assemblies from extra folders, the shell's test platform provider, and the CompileUtil helpers
 * that run commands and compile C#. Tests that touch the file system create uniquely named
 * temporary paths and delete them in a finally block or once the check is done.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.platforms;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Model2.References;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Projects;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.TestFramework.Projects.Tests
{
  /// <summary>The test shell of the project model's tests.</summary>
  public interface IProjectModelTestsEnvZone : ITestsEnvZone
  {
  }

  [TestFixture]
  public class ProjectModelTestFrameworkTests : TestEnvironmentAssembly<IProjectModelTestsEnvZone>
  {
    [Test]
    public void TheExtraFoldersOfACookieResolveAssembliesUntilItIsDisposed()
    {
      var shell = WaitForStartedTestShell();
      // A new resolver instance is made by the shell's container.
      var resolver = (ExtraFoldersReferencesResolver) ((ComponentContainer) shell).Create(typeof(ExtraFoldersReferencesResolver));
      var folder = FileSystemPath.Parse(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "extra-" + Path.GetRandomFileName())).FullName);
      try
      {
        // A copy of the loaded NUnit assembly gives the folder one resolvable file named after its
        // assembly.
        File.Copy(typeof(TestAttribute).Assembly.Location, folder.Combine("nunit.framework.dll").FullPath);
        var nunit = new AssemblyNameInfo("nunit.framework", null);
        // Before the cookie exists, the folder is unknown and nothing resolves.
        Assert.That(resolver.ResolveReference(new FileSystemPath[0], nunit), Is.Empty);

        using (new ExtraAssemblyResolveFoldersCookie(folder))
        {
          // Both overloads find the copy while the cookie is alive.
          Assert.That(resolver.ResolveReference(new FileSystemPath[0], nunit), Is.EqualTo(new[] {folder.Combine("nunit.framework.dll")}));
          Assert.That(resolver.ResolveReference(new AssemblyReferenceTarget(nunit), null, null), Is.EqualTo(new[] {folder.Combine("nunit.framework.dll")}));
          // Asking for version 99.0 finds nothing, since the copy is older than requested.
          Assert.That(resolver.ResolveReference(new FileSystemPath[0], new AssemblyNameInfo("nunit.framework", new Version(99, 0))), Is.Empty, "too old");
        }

        // Disposing the cookie takes the folder out of the search again.
        Assert.That(resolver.ResolveReference(new FileSystemPath[0], nunit), Is.Empty);
      }
      finally
      {
        // The recursive delete removes the copied assembly as well.
        Directory.Delete(folder.FullPath, true);
      }
    }

    [Test]
    public void TheTestShellsPlatformsAreThoseSetAndNoneForASolution()
    {
      var platforms = WaitForStartedTestShell().GetComponents<DotNetCorePlatformProviderTestImpl>().Single();
      Assert.That(WaitForStartedTestShell().GetComponents<MsBuildDataStorageTestImpl>(), Is.Not.Empty);

      // Before SetPlatforms, the shell's platforms include a 2.0 version.
      Assert.That(platforms.GetPlatformsForShell().Select(p => p.Version.ToString()), Does.Contain("2.0"));
      var net = new PlatformInfo(new Version(8, 0), FileSystemPath.Parse("/usr/share/dotnet/shared/Microsoft.NETCore.App/8.0.0"));
      // The list given here replaces the shell's platforms, while the solution's stay empty.
      platforms.SetPlatforms(new[] {net}.ToList());

      Assert.That(platforms.GetPlatformsForShell(), Is.EqualTo(new[] {net}));
      Assert.That(platforms.GetPlatformsForSolution(), Is.Empty);
    }

    [Test]
    public void ACommandsErrorsLeadItsOutputAndAFailureThrowsUnlessIgnored()
    {
      var shell = FileSystemPath.Parse("/bin/sh");
      const string script = "-c \"echo out; echo err >&2; exit 3\"";

      // With errors ignored, exit code 3 does not throw, and the stderr line comes before the
      // stdout line.
      Assert.That(CompileUtil.RunCommand(shell, script, true), Is.EqualTo("err" + Environment.NewLine + "out"));
      // Without ignoring, the nonzero exit throws with the command line and the error output in
      // the message.
      Assert.That(() => CompileUtil.RunCommand(shell, script, false),
        Throws.TypeOf<ApplicationException>().With.Message.StartsWith("Non exit error code on /bin/sh " + script + ": err"));
    }

    [Test]
    public void CompilingWithoutTheFrameworksCompilerTellsSoOrBuildsTheLibrary()
    {
      var platformManager = new PlatformManager();
      var output = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "compiled-" + Path.GetRandomFileName() + ".dll"));
      var csc = platformManager.GetPlatformInfo(JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId.Create(FrameworkIdentifier.NetFramework, new Version(4, 0)))?.FindInPlatformFolders("csc.exe");
      // The outcome depends on the machine: with no .NET Framework 4.0 csc.exe, compiling must
      // fail with that message; otherwise it must produce the file.
      if (csc == null || csc.IsEmpty)
      {
        Assert.That(() => CompileUtil.CompileCs(platformManager, "public class Compiled {}", output), Throws.Exception.With.Message.StartsWith("csc.exe not found in platform"));
        return;
      }
      CompileUtil.CompileCs(platformManager, "public class Compiled {}", output);
      Assert.That(output.ExistsFile, Is.True);
      output.Delete();
    }
  }
}
