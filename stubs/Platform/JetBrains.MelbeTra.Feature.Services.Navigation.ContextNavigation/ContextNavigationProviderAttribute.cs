// Stand-in for the platform's declaration of a provider of navigations from a place in the code.
using System;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ContextNavigationProviderAttribute : Attribute
  {
  }
}
