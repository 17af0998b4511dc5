/*
 * Maps each TestTargetFramework value to its framework family, a runtime version in three-part and
 * two-part form, and the target framework moniker used for compiling. The static constructor fills
 * a list indexed by the enum's integer value, and the extension methods read it back by casting
 * the enum to int. A value with no registered entry either hits a null slot and throws
 * NullReferenceException, or lies past the end of the list and throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.TestFramework.TestCompiler
{
  public static class TestTargetFrameworkUtil
  {
    /// <summary>
    /// Position in the list equals the enum's integer value; unregistered positions hold null.
    /// </summary>
    private static readonly List<Impl> ourList;

    /// <summary>
    /// Holds one framework's data; the two-part version is derived from the three-part one.
    /// </summary>
    private sealed class Impl
    {
      public Impl(TestTargetFrameworkPride pride, [NotNull] Version runtimeVersions3, [NotNull] string compileTargetFrameworkName)
      {
        Pride = pride;
        if (runtimeVersions3 == null)
          throw new ArgumentNullException("runtimeVersions3");
        RuntimeVersions3 = runtimeVersions3;
        // Keeps only Major and Minor, so 4.0.30319 becomes 4.0; Version never has negative
        // components, so the checked uint casts cannot overflow.
        RuntimeVersions2 = checked(new Version2((uint) runtimeVersions3.Major, (uint) runtimeVersions3.Minor));
        if (compileTargetFrameworkName == null)
          throw new ArgumentNullException("compileTargetFrameworkName");
        CompileTargetFrameworkName = compileTargetFrameworkName;
      }

      [NotNull]
      public readonly string CompileTargetFrameworkName;

      public readonly TestTargetFrameworkPride Pride;
      [NotNull]
      public readonly Version2 RuntimeVersions2;
      [NotNull]
      public readonly Version RuntimeVersions3;
    }

    static TestTargetFrameworkUtil()
    {
      // Initial capacity only; Add grows the list as needed.
      var list = new List<Impl>(64);
      // Shared runtime versions, reused by several framework entries below.
      var clr2Version = new Version(2, 0, 50727);
      var earlyCoreVersion = new Version(4, 0, 22220);
      var clr4Version = new Version(4, 0, 30319);
      var core30Version = new Version(3, 0, 0);
      var core31Version = new Version(3, 1, 0);
      Add(TestTargetFramework.Net20, new Impl(TestTargetFrameworkPride.Net, clr2Version, "net20"), ref list);
      Add(TestTargetFramework.Net30, new Impl(TestTargetFrameworkPride.Net, clr2Version, "net30"), ref list);
      Add(TestTargetFramework.Net35, new Impl(TestTargetFrameworkPride.Net, clr2Version, "net35"), ref list);
      Add(TestTargetFramework.Net40, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net40"), ref list);
      Add(TestTargetFramework.Net45, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net45"), ref list);
      Add(TestTargetFramework.Net451, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net451"), ref list);
      Add(TestTargetFramework.Net452, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net452"), ref list);
      Add(TestTargetFramework.Net46, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net46"), ref list);
      Add(TestTargetFramework.Net461, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net461"), ref list);
      Add(TestTargetFramework.Net462, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net462"), ref list);
      Add(TestTargetFramework.Net47, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net47"), ref list);
      Add(TestTargetFramework.Net471, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net471"), ref list);
      Add(TestTargetFramework.Net472, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net472"), ref list);
      Add(TestTargetFramework.Net48, new Impl(TestTargetFrameworkPride.Net, clr4Version, "net48"), ref list);
      // The first three .NET Core entries share earlyCoreVersion, while 2.1 and 2.2 share
      // clr4Version.
      Add(TestTargetFramework.NetCoreApp10, new Impl(TestTargetFrameworkPride.NetCoreApp, earlyCoreVersion, "netcoreapp1.0"), ref list);
      Add(TestTargetFramework.NetCoreApp11, new Impl(TestTargetFrameworkPride.NetCoreApp, earlyCoreVersion, "netcoreapp1.1"), ref list);
      Add(TestTargetFramework.NetCoreApp20, new Impl(TestTargetFrameworkPride.NetCoreApp, earlyCoreVersion, "netcoreapp2.0"), ref list);
      Add(TestTargetFramework.NetCoreApp21, new Impl(TestTargetFrameworkPride.NetCoreApp, clr4Version, "netcoreapp2.1"), ref list);
      Add(TestTargetFramework.NetCoreApp22, new Impl(TestTargetFrameworkPride.NetCoreApp, clr4Version, "netcoreapp2.2"), ref list);
      Add(TestTargetFramework.NetCoreApp30, new Impl(TestTargetFrameworkPride.NetCoreApp, core30Version, "netcoreapp3.0"), ref list);
      Add(TestTargetFramework.NetCoreApp31, new Impl(TestTargetFrameworkPride.NetCoreApp, core31Version, "netcoreapp3.1"), ref list);
      // All Mono entries compile against net461 and differ only in their enum value.
      Add(TestTargetFramework.Mono510, new Impl(TestTargetFrameworkPride.Mono, clr4Version, "net461"), ref list);
      Add(TestTargetFramework.Mono514, new Impl(TestTargetFrameworkPride.Mono, clr4Version, "net461"), ref list);
      Add(TestTargetFramework.Mono520, new Impl(TestTargetFrameworkPride.Mono, clr4Version, "net461"), ref list);
      Add(TestTargetFramework.Mono60, new Impl(TestTargetFrameworkPride.Mono, clr4Version, "net461"), ref list);
      // Published only after every entry is added, so readers never see a partly built list.
      ourList = list;
    }

    public static TestTargetFrameworkPride ToPride(this TestTargetFramework testTargetFramework)
    {
      return ourList[(int) testTargetFramework].Pride;
    }

    [NotNull]
    public static Version2 ToRuntimeVersion2(
      this TestTargetFramework testTargetFramework)
    {
      return ourList[(int) testTargetFramework].RuntimeVersions2;
    }

    [NotNull]
    public static Version ToRuntimeVersion3(
      this TestTargetFramework testTargetFramework)
    {
      return ourList[(int) testTargetFramework].RuntimeVersions3;
    }

    [NotNull]
    public static string ToCompileTargetFrameworkName(
      this TestTargetFramework testTargetFramework)
    {
      return ourList[(int) testTargetFramework].CompileTargetFrameworkName;
    }

    private static void Add(
      TestTargetFramework testTargetFramework,
      Impl impl,
      ref List<Impl> list)
    {
      // Pads with nulls up to the index, so adding index 5 to a list of 2 appends slots 2 to 5 and
      // then fills slot 5; a repeated index overwrites the earlier entry.
      var index = (int) testTargetFramework;
      while (list.Count <= index)
        list.Add(null);
      list[index] = impl;
    }
  }
}
