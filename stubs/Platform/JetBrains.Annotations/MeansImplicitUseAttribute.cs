// Stand-in for the code annotations' mark of a type whose members are used by reflection or by a host.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class MeansImplicitUseAttribute : Attribute
  {
    public MeansImplicitUseAttribute()
    {
    }

    public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
    {
    }
  }
}
