/*
 * Adapts an a3rF delegate to VxaX. Lookup hands the stored context and the requested type to the
 * callback and returns its result, or returns null when no callback is set. Either property can be
 * replaced between calls.
 */
namespace zxGs {
    using System;

    internal class CallbackLookup : VxaX {
        private object context;
        private a3rF callback;
        public CallbackLookup(a3rF callback) {
            this.callback = callback;
        }
        public CallbackLookup(a3rF callback, object context) {
            this.context = context;
            this.callback = callback;
        }
        public object Context {
            get {
                return context;
            }
            set {
                context = value;
            }
        }
        public a3rF Callback {
            get {
                return callback;
            }
            set {
                callback = value;
            }
        }
        public object Lookup(Type type) {
            if (callback != null) {
                return callback(context, type);
            }
            return null;
        }
    }
}
