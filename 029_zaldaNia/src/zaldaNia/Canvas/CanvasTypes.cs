/*
 * Shared canvas types: event delegates for canvas objects, a context that reports zoom and
 * hit-test radius, flag enums for mouse buttons and grid parts, and XML namespace and prefix
 * constants.
 */
using System;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas
{
  public delegate void CanvasEventHandler(object src, CanvasEventArgs args);

  /// <summary>
  /// The context of a canvas.
  /// </summary>
  public interface ICanvasContext : IContextLookup
  {
    double Zoom { get; }

    double HitTestRadius { get; }
  }


  public delegate void CanvasObjectEventHandler(object sender, ICanvasObject co);

  /// <summary>
  /// Besides the moved object, handlers get its former group and former predecessor, so they can
  /// tell where it sat before.
  /// </summary>
  public delegate void CanvasObjectMovedHandler(object sender, ICanvasObject co, ICanvasObjectGroup oldParent, ICanvasObject oldPredecessor);


  /// <summary>
  /// Each member is a distinct power of two, so pressed buttons combine with bitwise OR, e.g. Left
  /// | Right gives 3.
  /// </summary>
  [Flags]
  public enum MouseButtonFlags
  {
    None = 0,
    Left = 1,
    Right = 2,
    Middle = 4,
    X1 = 8,
    X2 = 16,
  }

  public delegate bool CanvasObjectPredicate(ICanvasObject co);

  [Flags]
  public enum GridElements
  {
    None = 0,
    HorizontalLines = 1,
    VerticalLines = 2,
    /// <summary>
    /// Lines is HorizontalLines | VerticalLines (1 | 2 = 3), and All adds GridPoints (3 | 4 = 7).
    /// </summary>
    Lines = 3,
    GridPoints = 4,
    All = 7,
  }

  /// <summary>
  /// Each namespace constant here has a matching prefix constant, five pairs in all.
  /// </summary>
  public static class XmlNamespaces
  {
    public const string BelsaLixXamlNS = "http://www.vendor.example/xml/jalsatro-wpf/2.0/xaml";
    public const string BelsaLixXamlPrefix = "ywpf";
    public const string JalsatroCommonNS = "http://www.vendor.example/xml/jalsatro-common/2.0";
    public const string JalsatroCommonPrefix = "y";
    public const string JalsatroCommonXamlNS = "http://www.vendor.example/xml/jalsatro-graphml/1.0";
    public const string JalsatroCommonXamlPrefix = "ygraphml";
    public const string JalsatroPrimitivesMarkupPrefix = "sys";
    public const string JalsatroPrimitivesMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/primitives/2.0";
    public const string JalsatroCommonMarkupNS = "http://www.vendor.example/xml/jalsatro-common/markup/2.0";
    public const string JalsatroCommonMarkupPrefix = "x";
  }

  public delegate void CanvasObjectNotifyHandler(object sender, ICanvasObject co);
}
