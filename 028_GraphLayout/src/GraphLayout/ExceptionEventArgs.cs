/*
 * Carries an exception to event handlers, which can record whether they dealt with it through
 * SetHandled; the raiser reads it back with GetHandled.
 */
using System;

namespace GraphLayout
{
    public sealed class ExceptionEventArgs : EventArgs
    {
        private Exception exception;
        private bool handled;

        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// The cast picks the Exception constructor, so Exception stays null here.
        /// </summary>
        public ExceptionEventArgs()
            : this((Exception)null)
        {
        }

        public Exception Exception
        {
            get => exception;
            private set => exception = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool GetHandled() => handled;

        [System.Runtime.CompilerServices.SpecialName]
        public void SetHandled(bool a)
        {
            handled = a;
        }
    }
}
