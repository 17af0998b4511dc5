/*
 * Base for a GraphML data handler that parses XML into TData and applies it to the current TItem.
 * V0N0 parses one node and passes the result to SetValue. When q3pE allows, y0NV parses the first
 * default element of a key definition into I3pV, and q0Ne later applies that default to the
 * current item, but only once one has been set. The precedence value is only stored and returned
 * here.
 */
namespace zxGs {
    public abstract class M3pP<TItem, TData> : H3XI {
        private TData defaultData;
        private P3pr precedence;
        private bool hasDefaultData;
        
        [CanBeNull]
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        protected abstract TData ParseDataCore([Fxfb] YxaD context, [Fxfb] System.Xml.Linq.XObject node);
        
        [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        protected abstract void SetValue([Fxfb] YxaD context, [CanBeNull] TItem key, [CanBeNull] TData data);
        
        protected M3pP() : this(P3pr.Default) {
        }
        
        /// <summary>
        /// Defaults to true, so y0NV parses defaults unless n3pc(false) is called first.
        /// </summary>
        private bool parseDefault = true;
        
        protected M3pP(P3pr a) {
            precedence = a;
        }
        
        public bool q3pE() {
            return parseDefault;
        }
        
        public void n3pc(bool a) {
            parseDefault = a;
        }
        
        [CanBeNull]
        public TData I3pV {
            get {
                return defaultData;
            }
            // Any assignment, even of null, marks the default as present, so q0Ne will then call
            // SetValue with null; nothing shown here clears the mark.
            set {
                defaultData = value;
                SetHasDefaultData(true);
            }
        }
        
        public bool W3pg() {
            return hasDefaultData;
        }
        
        public P3pr y0NS() {
            return precedence;
        }
        
        public void e3pe(P3pr a) {
            precedence = a;
        }
        
        public virtual void V0N0([Fxfb] YxaD context, [Fxfb] System.Xml.Linq.XObject node) {
            TItem item = context.GetCurrent<TItem>();
            TData data = ParseDataCore(context, node);
            SetValue(context, item, data);
        }
        
        public virtual void y0NV([Fxfb] YxaD context, [Fxfb] System.Xml.Linq.XElement definition) {
            if (q3pE()) {
                // The default element's namespace comes from the context under w3Xi.E3Dw; only the
                // first matching child is parsed, and later ones are ignored.
                string defaultNamespace = context.C0y8<string>(w3Xi.E3Dw);
                System.Xml.Linq.XName defaultName = System.Xml.Linq.XName.Get("default", defaultNamespace);
                var defaultElements = definition.Elements(defaultName);
                var firstElement = System.Linq.Enumerable.FirstOrDefault(defaultElements);
                if (firstElement != null) {
                    I3pV = ParseDataCore(context, firstElement);
                }
            }
        }
        
        public virtual void q0Ne([Fxfb] YxaD context) {
            if (W3pg()) {
                TItem item = context.GetCurrent<TItem>();
                TData data = I3pV;
                SetValue(context, item, data);
            }
        }
        
        private void SetHasDefaultData(bool a) {
            hasDefaultData = a;
        }
    }
}
