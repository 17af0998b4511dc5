/*
 * Carries a reference id that needs resolving, plus the context it was raised in. A handler
 * supplies the resolved object by setting Value, which marks the arguments as handled.
 */
namespace zxGs
{
    using System;

    public class ResolveReferenceEventArgs : EventArgs
    { 
        object value;
        string referenceId;
        bool handled;
        YxaD context;
        
        public ResolveReferenceEventArgs([Fxfb] YxaD context, [Fxfb] string referenceId)
        {
            ReferenceId = referenceId;
            Context = context;
        }
        
        [Fxfb]
        public string ReferenceId
        {
            get { return referenceId; }
            private set { referenceId = value; }
        }
        
        [Fxfb]
        public object Value
        {
            get { return value; }
            // Setting Value marks the arguments as handled even when the value is null. Nothing
            // public resets the handled state afterwards.
            set
            {
                this.value = value;
                SetHandled(true);
            }
        }
        
        public bool IsHandled() { return handled; }
        
        void SetHandled(bool isHandled) { handled = isHandled; }

        [Fxfb]
        public YxaD Context
        {
            get { return context; }
            private set { context = value; }
        }
    }
}
