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
  /// Creates the handlers for the data of keys while a GraphML document is read.
  /// </summary>
  public interface IHandlerFactory
  {
    /// <summary>
    /// Gets a handler for the data of the particular key and type.
    /// </summary>
    [CanBeNull]
    zaldaNia.jalsaTro.GraphML.Parser.IElementHandler CreateHandler<TKey, TValue>([NotNull] zaldaNia.jalsaTro.GraphML.Parser.QueryInputEventArgs args);
  }
}
