using System.ComponentModel;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// The type converter a <see cref="Port"/> names for markup: a port is written through its members
  /// (its location parameter and style), so it converts as any object does.
  /// </summary>
  public class PortTypeConverter : TypeConverter
  {
  }
}
