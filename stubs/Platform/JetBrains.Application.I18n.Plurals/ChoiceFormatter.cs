// Stand-in for the platform's formatter of localized strings with choices (plural forms), which a resource manager
// gives where its resources hold the rules of the choices.
using System;

namespace JetBrains.Application.I18n.Plurals
{
  public class ChoiceFormatter : IFormatProvider
  {
    public object GetFormat(Type formatType) => null;
  }
}
