using System;
using System.Collections.Generic;
using System.Windows.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// This interface denotes an in-canvas handle, i.e. a control that is used to interact with
  /// various editor features, such as resizing an element, reshaping an edge, etc.
  /// </summary>
  public interface IHandle : IDragHandler
  {
    /// <summary>
    /// Indicates the type of this handle.
    /// </summary>
    HandleCursorType Type { get; }

    /// <summary>
    /// Gives access to the cursor to display when dragging this instance.
    /// </summary>
    [NotNull]
    Cursor Cursor { get; }
  }


  /// <summary>
  /// Provides handles for an item at several positions around the item.
  /// </summary>
  public interface IHandleProvider
  {
    /// <summary>
    /// Returns the positions for which handles are available.
    /// </summary>
    /// <param name="inputModeContext">The current context.</param>
    HandlePositions GetHandlePositions( IInputModeContext inputModeContext );

    /// <summary>
    /// Returns the handle for the given position.
    /// </summary>
    [NotNull]
    IHandle GetHandle( IInputModeContext inputModeContext, HandlePositions position);
  }

  /// <summary>
  /// Provides a collection of in-canvas handles.
  /// </summary>
  /// <seealso cref="IHandle"/>
  /// <seealso cref="IHandleProvider"/>
  public interface IHandlesProvider
  {    
    /// <summary>
    /// Returns the handles of this provider.
    /// </summary>
    [NotNull]
    ICollection<IHandle> GetHandles( IInputModeContext inputModeContext );
  }

  /// <summary>
  /// The type of a handle, combined with a variant and an offset.
  /// </summary>
  [Flags]
  public enum HandleCursorType
  {
    /// <summary>
    /// The low byte holds the handle type, bits 8-9 the variant and bits 12-15 the offset, so one
    /// value carries all three; for example Resize | Variant2 | OffsetEast is 2 + 256 + 8192 =
    /// 8450.
    /// </summary>
    Invisible = 0,
    Default = 1,
    Resize = 2,
    Rotate = 4,
    Move = 8,
    Shear = 16,
    Warp = 32,
    /// <summary>
    /// Mask with TypeMask to read the type alone; 8450 &amp; 255 gives 2, which is Resize.
    /// </summary>
    TypeMask = 255,
    /// <summary>
    /// Variant1 is zero, so it cannot be tested with a flag check; compare the value masked with
    /// VariantMask against zero instead.
    /// </summary>
    Variant1 = 0,
    Variant2 = 256,
    Variant3 = 512,
    Variant4 = 768,
    /// <summary>
    /// VariantMask equals Variant4, since 768 = 256 | 512 uses both variant bits.
    /// </summary>
    VariantMask = 768,
    /// <summary>
    /// OffsetMask is 61440 = 4096 + 8192 + 16384 + 32768, which covers all four offset bits.
    /// </summary>
    OffsetNorth = 4096,
    OffsetEast = 8192,
    OffsetSouth = 16384,
    OffsetWest = 32768,
    OffsetMask = 61440
  }

  /// <summary>
  /// Decides whether an event can be executed.
  /// </summary>
  public delegate bool CanExecuteEventHandler( object eventSource, System.EventArgs eventArg );
}
