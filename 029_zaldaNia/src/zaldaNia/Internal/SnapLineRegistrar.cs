/*
 * Holds one snap line registration for the span of a gesture. Initialize registers the style tag
 * and key with the graph's SnapLineHandler, and Cancel or Finish ends that registration once and
 * clears it. Without a handler nothing is registered and both calls do nothing.
 */
namespace zaldaNia.Internal
{
  internal class SnapLineRegistrar
  {
    private ISnapLineRegistration registration;
    private readonly string styleTag;
    private readonly string snapLineKey;

    public SnapLineRegistrar(string styleTag, string snapLineKey)
    {
      this.snapLineKey = snapLineKey;
      this.styleTag = styleTag;
    }

    public void Initialize(IInputModeContext context)
    {
      SnapLineHandler slh = LookupExtensions.SafeLookup<SnapLineHandler>(ContextExtensions.GetGraph(context));
      registration = slh == null ? null : slh.Register(styleTag, snapLineKey);
    }

    public void Cancel(IInputModeContext context)
    {
      if(registration != null) {
        registration.Cancel();
        registration = null;
      }
    }

    public void Finish(IInputModeContext context)
    {
      if(registration != null) {
        registration.Finish();
        registration = null;
      }
    }
  }
}
