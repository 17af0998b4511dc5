using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    /// <summary>
    /// Opens popups that close themselves after a set time; opening again cancels the previous
    /// timer.
    /// </summary>
    internal static class PopupExtensions
    {
        public static void Open(this Popup popup, TimeSpan durationToStayOpen)
        {
            popup.StopAnyPreviousPopupCloseTimer();
            popup.PreparePopupForAutoClose(durationToStayOpen);
            popup.Open();
        }

        private static void PreparePopupForAutoClose(this Popup popup, TimeSpan durationToStayOpen)
        {
            // The timer starts on the Opened event, or at once if the popup is already open, so the
            // time counts from when the popup actually shows.
            var autoCloseTimer = new DispatcherTimer {Interval = durationToStayOpen};
            EventHandler onOpenedHandler = (sender, args) => autoCloseTimer.Start();
            var stopCommand = new CommandBinding(ApplicationCommands.Stop);
            // Stop removes this binding, the Opened handler and the timer, so only one auto-close
            // cycle is active on a popup.
            stopCommand.Executed += (o, args) => popup.CleanUp(onOpenedHandler, stopCommand, autoCloseTimer);
            autoCloseTimer.Tick += (o, eventArgs) =>
            {
                // Cleanup comes before closing so the handlers are detached while the popup is
                // still open.
                popup.CleanUp(onOpenedHandler, stopCommand, autoCloseTimer);
                popup.Close();
            };
            popup.CommandBindings.Add(stopCommand);
            popup.Opened += onOpenedHandler;
            if (popup.IsOpen)
            {
                autoCloseTimer.Start();
            }
        }

        private static void Open(this Popup popup)
        {
            popup.IsOpen = true;
        }

        private static void Close(this Popup popup)
        {
            popup.IsOpen = false;
        }

        private static void StopAnyPreviousPopupCloseTimer(this Popup popup)
        {
            // As it is not allowed to bind commands for same CommandBinding of UIElement instance more than once,
            // we stop any previous process via this command.
            // For more info: https://msdn.microsoft.com/en-us/library/system.windows.uielement.commandbindings(v=vs.110).aspx 
            // https://msdn.microsoft.com/en-us/library/system.windows.input.applicationcommands.stop(v=vs.110).aspx
            ApplicationCommands.Stop.Execute(null, popup);
        }

        private static void CleanUp(this Popup popup, EventHandler onOpenedHandler, CommandBinding closeCommand, DispatcherTimer autoCloseTimer)
        {
            autoCloseTimer.Stop();
            popup.CommandBindings.Remove(closeCommand);
            popup.Opened -= onOpenedHandler;
        }
    }
}
