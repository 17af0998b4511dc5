// Stand-in for the language engine's versions of Visual Basic (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Psi.VB.Impl
{
  public enum VBLanguageLevel
  {
    VB9 = 9,
    VB10 = 10,
    VB11 = 11,
    VB12 = 12,
    VB14 = 14,
    VB15 = 15,
    VB16 = 16,
    Latest = VB16
  }
}
