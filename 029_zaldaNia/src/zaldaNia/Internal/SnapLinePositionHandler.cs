/*
 * Wraps at most one ISnapLinePositionHandler from the context for the span of one gesture.
 * Initialize takes and initializes the handler only if it is neither initialized nor canceled.
 * Update forwards to it, and Cancel or Finish ends it once and drops it, so later calls do
 * nothing.
 */
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Internal
{
  internal class SnapLinePositionHandler
  {
    private ISnapLinePositionHandler handler;

    public void Initialize(IInputModeContext context)
    {
      ISnapLinePositionHandler slph = LookupExtensions.Get<ISnapLinePositionHandler>(context);
      // A handler that is already initialized or canceled is left alone, and handler is cleared.
      if(slph != null && !slph.IsInitialized() && !slph.IsCanceled()) {
        handler = slph;
        handler.Initialize(context);
        return;
      }
      handler = null;
    }

    public void Cancel(IInputModeContext context)
    {
      if(handler != null) {
        handler.Cancel();
        handler = null;
      }
    }

    public void Finish(IInputModeContext context)
    {
      if(handler != null) {
        handler.Finish();
        handler = null;
      }
    }

    public void Update(IInputModeContext context)
    {
      if(handler != null) {
        handler.Update();
      }
    }
  }
}
