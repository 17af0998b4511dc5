// Stand-in for the platform's code annotation that marks code used only through reflection; it has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class UsedImplicitlyAttribute : Attribute
  {
    public UsedImplicitlyAttribute()
    {
    }

    public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
    {
    }
  }
}
