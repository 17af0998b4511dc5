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
  /// Contains constants for the data types of GraphML attributes.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  public enum KeyType : byte
  {
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple 32-bit integer value.
    /// </summary>
    Int = 0,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple 64-bit integer value.
    /// </summary>
    Long = 1,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple single precision floating point value.
    /// </summary>
    Float = 2,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a simple double precision floating point value.
    /// </summary>
    Double = 3,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a string value.
    /// </summary>
    String = 4,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// a boolean value.
    /// </summary>
    Boolean = 5,
    /// <summary>
    /// This value indicates that the corresponding attribute encodes
    /// an arbitrary object.
    /// </summary>
    Complex = 6
  }
}
