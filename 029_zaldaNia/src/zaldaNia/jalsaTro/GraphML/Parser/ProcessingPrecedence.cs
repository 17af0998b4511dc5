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

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// An enumeration that specifies the precedence among several handlers for the same or matching (including inheritance) target type.
  /// </summary>
  public enum ProcessingPrecedence
  {
    /// <summary>
    /// The lowest possible precedence value.
    /// </summary>
    First = Int32.MinValue,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied before its matching target type owner.
    /// </summary>
    BeforeOwner = -20,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied before its matching target type children.
    /// </summary>
    BeforeChildren = -10,
    /// <summary>
    /// This is the normal precedence of serializers.
    /// </summary>
    Default = 0,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied after its matching target type children.
    /// </summary>
    AfterChildren = 10,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied after its matching target type owner.
    /// </summary>
    AfterOwner = 20,
    /// <summary>
    /// The highest possible precedence value.
    /// </summary>
    Last = Int32.MaxValue
  }
}
