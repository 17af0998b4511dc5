/*
 * Holds one open configuration: its optional source file, the configuration read from it and a
 * lifetime nested in the caller's lifetime. Terminating the nested lifetime ends this
 * configuration's scope without affecting the parent. Ending the parent also ends it.
 */
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Components
{
  public class ProfileConfigurationGrain
  {
    [CanBeNull] public readonly FileSystemPath         SourceFileName;
    public readonly ProfileConfiguration SourceConfiguration;

    private readonly LifetimeDefinition myLifetimeDefinition;

    /// <summary>
    /// Leaves SourceFileName and SourceConfiguration null. Other components read that as a new,
    /// unsaved configuration.
    /// </summary>
    public ProfileConfigurationGrain([NotNull] Lifetime lifetime)
    {
      myLifetimeDefinition = Lifetime.Define(lifetime);
    }

    /// <summary>
    /// Both values are required, so a grain either has both file and configuration or neither.
    /// </summary>
    public ProfileConfigurationGrain([NotNull] Lifetime lifetime,[NotNull] FileSystemPath sourceFileName, [NotNull] ProfileConfiguration sourceConfiguration ) : this(lifetime)
    {
      if (sourceFileName == null)
        throw new System.ArgumentNullException("sourceFileName");
      if (sourceConfiguration == null)
        throw new System.ArgumentNullException("sourceConfiguration");

      SourceFileName = sourceFileName;
      SourceConfiguration = sourceConfiguration;
    }

    public Lifetime Lifetime
    {
      get { return myLifetimeDefinition.Lifetime; }
    }

    /// <summary>
    /// Terminates only this grain's lifetime. Anything bound to it, such as its component
    /// container, is disposed.
    /// </summary>
    public void CloseConfiguration() => myLifetimeDefinition.Terminate();
  }
}
