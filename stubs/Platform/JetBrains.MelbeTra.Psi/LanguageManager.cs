// Stand-in for the product's registry of the languages' services (the language engine, not rebuilt): the services that
// the engine's languages register here; the stand-ins' languages register none of their own.
using System;
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  [JetBrains.Application.ShellComponent]
  public class LanguageManager : ILanguageManager
  {
    private readonly Dictionary<(PsiLanguageType, Type), object> myServices = new Dictionary<(PsiLanguageType, Type), object>();

    public void Register<T>(PsiLanguageType language, T service) where T : class => myServices[(language, typeof(T))] = service;

    public T TryGetService<T>(PsiLanguageType language) where T : class =>
      myServices.TryGetValue((language, typeof(T)), out var service) ? (T) service : null;
  }
}
