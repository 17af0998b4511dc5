/*
 * Lifecycle of an input mode: installed into a context, stopped or cancelled, then uninstalled
 * from a context.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Support.Annotations;

    public interface IInputMode
    {
        void Install([NotNull] IInputModeContext context);

        bool Stop();

        void Cancel();

        void Uninstall([NotNull] IInputModeContext context);
    }
}
