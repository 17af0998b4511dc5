using System;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Compiler
{
  /// <summary>Builds test code with the compiler that the configuration asks for.</summary>
  public interface ITestCodeCompiler
  {
    BuildResult Build(BuildConfiguration configuration, IPackageGetter packageGetter = null);
  }

  /// <summary>One compiler of test code, chosen by TestCodeCompiler for the versions it can handle.</summary>
  public interface ISpecificTestCodeCompiler
  {
    bool CanHandle(Tuple<CompilerType, JetSemanticVersion> compilerVersion);

    BuildResult Build(Lifetime lifetime, BuildConfiguration buildConfiguration, IPackageGetter packageGetter = null);
  }
}
