using System.Reflection;

namespace zaldaNia.Graph.Styles;

/// <summary>
/// Specifies the rendering order for the table lines.
/// </summary>
[Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
public enum TableRenderingOrder
{
    /// <summary>
    /// Specifies that the table columns shall be painted first.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    ColumnsFirst,
    /// <summary>
    /// Specifies that the table rows shall be painted first.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RowsFirst
}
