// Example data: two compiled icon packs. Each pack is named by an assembly attribute; its rendered
// PNGs stand in the static class named after the MD5 hash of the pack's name, one field each,
// named <id>__<theme>__<format>__<scale>.
using System;
using JetBrains.UI.Icons.CompiledIcons;

[assembly: CompiledIconsPack(IconPackResourceIdentification = "IconPacksSample;component/Resources/ThemedIcons.Alpha.Generated.Xaml")]
[assembly: CompiledIconsPack(IconPackResourceIdentification = "IconPacksSample;component/Resources/ThemedIcons.Beta.Generated.Xaml")]

public static class RenderedIcons_ByPackResourceNameHash_4299782FF2C6771218EBACEF8AC3A4EA
{
  public static byte[] Run__SymbolsVs11Gray__png__x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNoaGgAAAMEAYF1LgG8AAAAAElFTkSuQmCC");
  public static byte[] Run__SymbolsVs11Gray__png__x2 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR42mNoAAMGCAUAKg4GAQj2DKEAAAAASUVORK5CYII=");
  public static byte[] Run__SymbolsVs11GrayDark__png__x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNwcHAAAAGEAMG9oro4AAAAAElFTkSuQmCC");
  public static byte[] Run__SymbolsVs11GrayDark__png__x2 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR42mNwAAMGCAUAFQ4DAcn8NZ0AAAAASUVORK5CYII=");
  public static byte[] Stop__SymbolsVs11Color__png__x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mM4wcAAAAJcAMl9NcHqAAAAAElFTkSuQmCC");
}

public static class RenderedIcons_ByPackResourceNameHash_909928827359766CE61D35EC435ABAFE
{
  public static byte[] Graph__SymbolsVs11Gray__png__x1 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNoaGgAAAMEAYF1LgG8AAAAAElFTkSuQmCC");
  public static byte[] Graph__SymbolsVs11GrayDark__png__x2 = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR42mNwAAMGCAUAFQ4DAcn8NZ0AAAAASUVORK5CYII=");
}
