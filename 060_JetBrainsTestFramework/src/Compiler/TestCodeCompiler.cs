/*
 * Compiles test code on request by passing the configuration to the first registered specific
 * compiler that accepts its compiler version. Each result is remembered per configuration in an
 * in-memory dictionary owned by the component. Build clones the configuration before using it as
 * the cache key. Fresh and cached results are both logged to the console with a timestamp, and
 * BuildResult carries only the output file path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Compiler
{
  public sealed class BuildResult
  {
    [NotNull]
    public readonly FileSystemPath ResultFile;

    public BuildResult([NotNull] FileSystemPath resultFile)
    {
      if (resultFile == null)
        throw new ArgumentNullException("resultFile");

      ResultFile = resultFile;
    }

    public override string ToString()
    {
      return new StringBuilder()
        .Append("Assembly file").Append(" = ").Append(ResultFile).Append("; ")
        .ToString();
    }
  }

  [ShellComponent]
  public sealed class TestCodeCompiler : ITestCodeCompiler
  {
    public TestCodeCompiler(Lifetime lifetime, IEnumerable<ISpecificTestCodeCompiler> compilers)
    {
      myLifetime = lifetime;
      myCompilers = compilers;
    }

    public BuildResult Build(BuildConfiguration configuration, IPackageGetter packageGetter = null)
    {
      if (configuration == null)
        throw new ArgumentNullException("configuration");

      // Cloning keeps later property assignments on the caller's object from altering the stored
      // key; array contents remain shared.
      configuration = configuration.Clone();

      var compilerVersion = configuration.CompilerVersion;
      if (compilerVersion == null)
        throw new Exception("Compiler version is null");

      BuildResult result;
      if (!myCache.TryGetValue(configuration, out result))
      {
        // Compilers are tried in enumeration order, and only the first that accepts the version
        // builds. If none accepts, the exception names the version and nothing is cached.
        foreach (var compiler in myCompilers)
        {
          if (!compiler.CanHandle(compilerVersion))
            continue;

          result = compiler.Build(myLifetime, configuration, packageGetter);
          myCache.Add(configuration, result);

          LogMessage("Compilation result: {0}", result);

          return result;
        }

        throw new Exception("Build request was unhandled: unable to find appropriate compiler for " + compilerVersion);
      }

      LogMessage("Compilation result obtained from cache: {0}", result);
      return result;
    }

    internal static void LogMessage(string format, params object[] args)
    {
      // The "s" format prints the local time in the sortable date-time pattern before the
      // formatted message.
      Console.WriteLine("[{0:s}] {1}", DateTime.Now, format.FormatEx(args));
    }

    internal static void LogRawMessage(string message)
    {
      Console.WriteLine(message);
    }

    private readonly Lifetime myLifetime;
    private readonly IEnumerable<ISpecificTestCodeCompiler> myCompilers;
    private readonly Dictionary<BuildConfiguration, BuildResult> myCache = new Dictionary<BuildConfiguration, BuildResult>();
  }
}
