// Stand-in for the product's mark of a component shared by the code model's services of every solution.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.MelbeTra.Psi
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class PsiSharedComponentAttribute : Attribute
  {
    public PsiSharedComponentAttribute()
    {
    }

    public PsiSharedComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    /// <summary>Null for a component created with the container.</summary>
    public Instantiation? Instantiation { get; }
  }
}
