using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Collections;
using System.Xml.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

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
