// Stand-in for the live templates engine's scope of Visual Basic files (an engine, not rebuilt): the least version of
// the language, and the same scope for another version.
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Psi.VB.Impl;

namespace JetBrains.MelbeTra.LiveTemplates.VB.Context
{
  public class InVBFile : TemplateScopePoint
  {
    public InVBFile(VBLanguageLevel languageLevel)
    {
      LanguageLevel = languageLevel;
    }

    public VBLanguageLevel LanguageLevel { get; }

    public InVBFile NewInstance(VBLanguageLevel languageLevel) => new InVBFile(languageLevel);
  }
}
