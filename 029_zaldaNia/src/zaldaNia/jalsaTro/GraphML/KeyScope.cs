using System.Reflection;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// Specifies the type of element a declared key is valid for.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public enum KeyScope : byte
  {
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid for all GraphML 
    /// elements: node, edge, graph, port, and GraphML.
    /// </summary>
    All = 0,
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid only for node elements.
    /// </summary>
    Node = 1,
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid only for edge elements.
    /// </summary>
    Edge = 2,
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid only for graph elements.
    /// </summary>
    Graph = 3,
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid only for port elements.
    /// </summary>
    Port = 4,
    /// <summary>
    /// This value indicates that the corresponding key declaration is valid only for the top-level
    /// GraphML element.
    /// </summary>
    Graphml = 5
  }
}
