using System;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Graph.LabelModels
{
  /// <summary>
  ///   Provides place holders for placement of labels relative to an edge.
  /// </summary>
  /// <remarks>
  ///   Can be combined to specify various possibilities.
  /// </remarks>
  [Flags]
  [System.Reflection.Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
  [zaldaNia.GraphML.GraphML(Name="EdgeSides")]
  public enum EdgeSides : sbyte
  {
    /// <summary>Specifies that a label is placed on the edge.</summary>
    [zaldaNia.GraphML.GraphML(Name="OnEdge")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    OnEdge = 1,
    /// <summary>
    /// Specifies that a label is placed on the left hand side of the edge.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name="LeftOfEdge")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    LeftOfEdge = 2,
    /// <summary>
    /// Specifies that a label is placed on the right hand side of the edge.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name="RightOfEdge")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    RightOfEdge = 4,
    /// <summary>
    /// Specifies that a label is placed above the edge.
    /// </summary>
    [zaldaNia.GraphML.GraphML(Name="AboveEdge")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    AboveEdge = 8,
    /// <summary>Specifies that a label is placed below the edge.</summary>
    [zaldaNia.GraphML.GraphML(Name="BelowEdge")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    BelowEdge = 16
  }

  /// <summary>
  ///   Specifies where along an edge labels are placed.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [zaldaNia.GraphML.GraphML(Name="PlaceAlongEdge")]
  public enum PlaceAlongEdge
  {
    /// <summary>Specifies that the label is placed near the source.</summary>
    [zaldaNia.GraphML.GraphML(Name="AtSource")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    AtSource = 1,
    /// <summary>Specifies that the label is placed near the target.</summary>
    [zaldaNia.GraphML.GraphML(Name="AtTarget")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    AtTarget = 2,
    /// <summary>Specifies that the label is placed at the center of the edge.</summary>
    [zaldaNia.GraphML.GraphML(Name="AtCenter")]
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    AtCenter = 4
  }
}

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Enumerates available arrow directions.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public enum ArrowNodeDirection
  {
    /// <summary>
    /// Specifies an arrow node pointing to the left.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Left,
    
    /// <summary>
    /// Specifies an arrow node pointing upwards.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Up,
    
    /// <summary>
    /// Specifies an arrow node pointing to the right.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Right,
    
    /// <summary>
    /// Specifies an arrow node pointing downwards.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    Down
  }
}
