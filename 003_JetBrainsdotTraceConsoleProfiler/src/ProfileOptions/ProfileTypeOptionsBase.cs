/*
 * Stores the profile type given at construction in a read-only Type property shared by its
 * subclasses.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public abstract class ProfileTypeOptionsBase : IProfileTypeOptions
  {
    protected ProfileTypeOptionsBase(ProfileType type)
    {
      Type = type;
    }

    public ProfileType Type { get; }
  }
}
