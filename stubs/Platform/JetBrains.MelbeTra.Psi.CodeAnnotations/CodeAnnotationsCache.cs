// Stand-in for the product's cache of the code annotations ([Pure], [NotNull]) of declared elements (an index of the
// code model, not rebuilt): here no element is annotated. Its providers read one kind of annotation each.
using System;

namespace JetBrains.MelbeTra.Psi.CodeAnnotations
{
  public class CodeAnnotationsCache
  {
    /// <summary>The provider of the kind of annotation, over this cache.</summary>
    public T GetProvider<T>() where T : class => (T) Activator.CreateInstance(typeof(T), this);

    /// <summary>Whether the element bears the annotation of the name.</summary>
    public bool IsAnnotated(IDeclaredElement element, string annotationName) => false;
  }
}
