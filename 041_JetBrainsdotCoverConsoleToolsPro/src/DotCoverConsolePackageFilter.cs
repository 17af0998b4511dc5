/*
 * Decides which files belong in the command-line tools package by matching file paths against a
 * fixed list of names. The run-time provider and the build-time factory both send their candidate
 * paths through Accepts. The same list therefore governs the zip, the folder copy and the NuGet
 * package.
 */
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.ConsoleTools.Product
{
  internal static class DotCoverConsolePackageFilter
  {
    /// <summary>
    /// Entries are matched as suffixes of the whole path, not as exact file names. "dotCover.exe"
    /// therefore also matches "Foo.dotCover.exe", but not "dotCover.exe.config", which is why each
    /// .config is listed on its own. The comparison is string.EndsWith with its default
    /// culture-sensitive, case-sensitive rules, so a file named "dotcover.exe" would not match. An
    /// entry with no extension, such as "nunit.engine.addins", matches only paths ending in exactly
    /// that text.
    /// </summary>
    public static readonly IEnumerable<string> Names = new[]
    {
      "dotCover.exe",
      "dotCover.exe.config",
      "dotnet-dotcover.exe",
      "dotCover.RemoteCoverageServer.exe",
      "dotCover.RemoteCoverageServer.exe.config",
      "JetBrains.Annotations.dll",
      "JetBrains.Common.Profiler.dll",
      "JetBrains.Common.Remotable.dll",
      "JetBrains.Common.Remotable.Proxy.dll",
      "JetBrains.Common.Remotable.Util.dll",
      "JetBrains.Common.SignatureDefinitions.dll",
      "JetBrains.Common.UnitTesting.ClientController.dll",
      "JetBrains.Common.UnitTesting.ControlKindProviders.dll",
      "JetBrains.Common.UnitTesting.InProcDataCollector.dll",
      "JetBrains.Common.Util.dll",
      "JetBrains.Common.Util.Metadata.dll",
      "JetBrains.Common.WCF.dll",
      "JetBrains.dotCover.Core.dll",
      "JetBrains.dotCover.DataAccess.dll",
      "JetBrains.dotCover.RemoteCoverageServer.Api.dll",
      "JetBrains.dotCover.Shared.dll",
      "JetBrains.dotCover.UnitTesting.ClientController.dll",
      "JetBrains.dotCover.Workspace.dll",
      "JetBrains.dotCover.WorkspaceHost.exe",
      "JetBrains.dotCover.WorkspaceHost.exe.config",
      "JetBrains.Etw.dll",
      "JetBrains.MSBuild.Logger.Api.dll",
      "JetBrains.Platform.BuildInterfaces.dll",
      "JetBrains.Platform.ComponentModel.dll",
      "JetBrains.Platform.Core.dll",
      "JetBrains.Platform.Interop.WinApi.dll",
      "JetBrains.Platform.Metadata.dll",
      "JetBrains.Platform.RdCore.dll",
      "JetBrains.Platform.Shell.dll",
      "JetBrains.Platform.Util.dll",
      "JetBrains.Profiler.dll",
      "JetBrains.Profiler.Snapshot.dll",
      "JetBrains.Profiler.Snapshot.Interface.dll",
      "JetBrains.Profiler.Util.dll",
      "JetBrains.Profiler.Windows.dll",
      "JetBrains.Profiler.Windows.Impl.dll",
      "JetBrains.Profiler.Windows.Impl.dll.config",
      "JetBrains.Profiler.Windows.RemoteAgent.dll",
      "JetBrains.Profiler.Windows.RemoteAgent.dll.config",
      "JetBrains.Profiler.Windows.RemoteApi.dll",
      "JetBrains.Profiler.Windows.SysTools.dll",
      "JetBrains.Profiler.Windows.WinRTHelper.exe",
      "JetBrains.ProfilingInstance.dll",
      "JetBrains.MelbeTra.TaskRunnerFramework.dll",
      "JetBrains.MelbeTra.UnitTestFramework.dll",
      "JetBrains.System.Reflection.Metadata.dll",
      "JetBrains.Profiler.Windows.Core.dll",
      "JetBrains.Profiler.Windows.CoreApi.dll",
      "JetBrains.Profiler.Windows.PdbServer.exe",
      "symsrv.dll",
      "symsrv.yes",
      "JetBrains.Profiler.Windows.Api.dll",
      "JetBrains.MelbeTra.TaskRunner.exe",
      "JetBrains.MelbeTra.TaskRunner.exe.config",
      "JetBrains.MelbeTra.TaskRunner.x64.exe",
      "JetBrains.MelbeTra.TaskRunner.x64.exe.config",
      "JetBrains.MelbeTra.TaskRunner.CLR4.exe",
      "JetBrains.MelbeTra.TaskRunner.CLR4.exe.config",
      "JetBrains.MelbeTra.TaskRunner.CLR4.x64.exe",
      "JetBrains.MelbeTra.TaskRunner.CLR4.x64.exe.config",
      "JetBrains.MelbeTra.TaskRunner.CLR45.exe",
      "JetBrains.MelbeTra.TaskRunner.CLR45.exe.config",
      "JetBrains.MelbeTra.TaskRunner.CLR45.x64.exe",
      "JetBrains.MelbeTra.TaskRunner.CLR45.x64.exe.config",
      "JetBrains.MelbeTra.UnitTestRunner.MSTest10.dll",
      "JetBrains.MelbeTra.UnitTestRunner.nUnit.dll",
      "JetBrains.MelbeTra.UnitTestRunner.nUnit26.dll",
      "JetBrains.MelbeTra.UnitTestRunner.nUnit30.dll",
      "nunit.core.dll",
      "nunit.core.interfaces.dll",
      "nunit.util.dll",
      "nunit.engine.api.dll",
      "nunit.engine.dll",
      "nunit.engine.addins",
      "nunit.v2.driver.dll",
      "nunit-v2-result-writer.dll",
      "Castle.Core.dll",
      "CookComputing.XmlRpcV2.dll",
      "ICSharpCode.SharpZipLib.dll",
      "Microsoft.Web.XmlTransform.dll",
      "Mono.Cecil.dll",
      "NuGet.Common.dll",
      "NuGet.Configuration.dll",
      "NuGet.Core.dll",
      "NuGet.Frameworks.dll",
      "NuGet.Packaging.dll",
      "NuGet.Packaging.Core.dll",
      "NuGet.Protocol.dll",
      "NuGet.Versioning.dll",
      "Newtonsoft.Json.dll",
      "Sprache.dll",
      "Vestris.ResourceLib.dll"
    }.ToList();

    /// <summary>
    /// A path that contains any keyword listed here is rejected even when its name matches, and the
    /// match can fall in a folder part of the path too. With the list empty, Accepts depends on
    /// Names alone.
    /// </summary>
    private static readonly IEnumerable<string> ourExclusionKeywords = new List<string>();

    public static bool Accepts(string filePath)
    {
      // Both method groups are bound to filePath. For example, "C:\t\x64\JetBrains.Etw.dll" ends
      // with a listed name and is accepted, while "C:\t\JetBrains.Etw.pdb" matches no entry and is
      // rejected.
      return Names.Any(filePath.EndsWith) && !ourExclusionKeywords.Any(filePath.Contains);
    }
  }
}
