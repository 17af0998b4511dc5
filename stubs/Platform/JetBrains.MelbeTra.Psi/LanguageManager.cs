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

    /// <summary>The running shell's.</summary>
    public static LanguageManager Instance => JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<LanguageManager>();

    /// <summary>The service that the language of the type (one known language for all) has; null where it has none.</summary>
    public TService GetService<TService, TLanguage>() where TService : class where TLanguage : PsiLanguageType =>
      TryGetService<TService>(KnownLanguage.ANY);

    /// <summary>The service that the language has; null where it has none.</summary>
    public T GetService<T>(PsiLanguageType language) where T : class => TryGetService<T>(language);

    public void Register<T>(PsiLanguageType language, T service) where T : class => myServices[(language, typeof(T))] = service;

    public T TryGetService<T>(PsiLanguageType language) where T : class =>
      myServices.TryGetValue((language, typeof(T)), out var service) ? (T) service : null;
  }
}
