/*
 * Declares an empty data-constant subtype that carries no value of its own.
 */
using JetBrains.Rider.Model;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Actions
{
  public class HackForAvalonAndWinFormsDataConstant: RdDataConstant
  {}
}
