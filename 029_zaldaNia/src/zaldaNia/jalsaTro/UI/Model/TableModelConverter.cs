using System.ComponentModel;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The type converter that <see cref="DefaultTable"/> names. The markup a table would be written as
  /// (<c>TableExtension</c>) does not build in this version, so it converts as the base converter does.
  /// </summary>
  public class TableModelConverter : TypeConverter
  {
  }
}
