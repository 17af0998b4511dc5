// Replacement for the Armature library's rest of a registration: the values of the constructor's parameters, and
// whether the type is made once.
using System.Linq;

namespace Armature.Core
{
  public sealed class CreationTuner
  {
    private readonly Registration myRegistration;

    internal CreationTuner(Registration registration)
    {
      myRegistration = registration;
    }

    /// <summary>Each value is a ParameterRule, or a plain value for the parameters that it fits.</summary>
    public CreationTuner UsingParameters(params object[] values)
    {
      myRegistration.Rules.AddRange((values ?? new object[] {null}).Select(value => value as ParameterRule ?? ParameterRule.For(value)));
      return this;
    }

    public CreationTuner AsSingleton()
    {
      myRegistration.IsSingleton = true;
      return this;
    }
  }
}
