// Stand-in for the platform's source of default settings: a component that gives a settings file to read the defaults
// from.
using System.IO;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Settings
{
  public interface IHaveDefaultSettingsStream
  {
    /// <summary>The settings file, open while the lifetime lasts; null for none.</summary>
    Stream GetDefaultSettingsStream(Lifetime lifetime);

    string Name { get; }
  }
}
