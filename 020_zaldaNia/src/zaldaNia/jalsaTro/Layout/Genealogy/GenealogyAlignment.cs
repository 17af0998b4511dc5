/*
 * Alignment values ordered Top = -1, Center = 0, Bottom = 1, so Center is the default.
 */
namespace zaldaNia.jalsaTro.Layout.Genealogy
{
  public enum GenealogyAlignment
  {
    Top = -1,
    Center = 0,
    Bottom = 1,
  }
}
