// Stand-in for the platform's list of the application's installed packages, as the host gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Util;

namespace JetBrains.Application.Environment
{
  public class ApplicationPackages
  {
    private readonly List<ApplicationPackage> myPackages = new List<ApplicationPackage>();

    public ApplicationPackages()
    {
    }

    public ApplicationPackages(params ApplicationPackage[] packages)
    {
      myPackages.AddRange(packages);
    }

    /// <summary>The package that holds the assembly; none is an error, handled as the choice says, and gives null.</summary>
    public ApplicationPackage FindPackageWithAssembly(Assembly assembly, OnError onError) =>
      myPackages.FirstOrDefault(package => package.Assemblies.Contains(assembly)) ??
      onError.Catch<ApplicationPackage>(() => throw new InvalidOperationException($"No installed package holds {assembly.GetName().Name}."));
  }
}
