/*
 * Keeps one NuGet package manager per hash value, created on first request by a caller-supplied
 * factory. Every manager's factory receives the same temporary folder, created once per cache
 * instance from the given lifetime.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Environment;
using JetBrains.Lifetimes;
using JetBrains.Util;
using NuGet;

namespace JetBrains.TestFramework.Utils
{
  [EnvironmentComponent]
  public class NugetPackagesCache
  {
    /// <summary>
    /// Keyed by the hash's integer value. A later call with the same value returns the first
    /// manager, and the factory passed on that call is not used.
    /// </summary>
    private readonly IDictionary<int, IPackageManager> myPackageManagerCache = new Dictionary<int, IPackageManager>();

    private readonly FileSystemPath myTempPath;

    public NugetPackagesCache(Lifetime lifetime)
    {
      myTempPath = TemporaryDirectoryCookie.CreateFolder(lifetime);
    }

    public IPackageManager GetOrCreatePackageManager(Hash hash, Func<FileSystemPath, IPackageManager> createPackageManager)
    {
      return myPackageManagerCache.GetOrCreateValue(hash.Value,
        () => createPackageManager(myTempPath)
      );
    }
  }
}
