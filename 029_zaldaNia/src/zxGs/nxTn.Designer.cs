namespace zxGs {
    using System;
    using zxGs;

    /// <summary>
    ///   Looks up localized strings and input gestures for commands.
    /// </summary>
    internal sealed class nxTn {
        
        private static readonly global::System.Resources.ResourceManager resourceMan;
        
        private static readonly global::System.Resources.ResourceManager resourceManLocalized;
        
        private static readonly global::System.Windows.Input.KeyGestureConverter converter;
        
        static nxTn() {
            resourceMan = new global::System.Resources.ResourceManager("zxGs.nxTn", typeof(nxTn).Assembly);
            global::System.Reflection.Assembly assembly = global::System.Reflection.Assembly.GetEntryAssembly();
            if ((assembly != null)) {
                string location = global::System.Linq.Enumerable.FirstOrDefault(assembly.GetManifestResourceNames(), name => name.EndsWith("zxGs.nxTn.resources"));
                if (location != null) {
                    location = location.Substring(0, location.LastIndexOf('.'));
                    resourceManLocalized = new global::System.Resources.ResourceManager(location, assembly);
                }
            }
            converter = new global::System.Windows.Input.KeyGestureConverter();
        }
        
        /// <summary>
        ///  Returns the localized string for the key, or the text stored under "Unavailable".
        /// </summary>
        internal static string d(string stringKey) {
            return GetString(stringKey) ?? resourceMan.GetString("Unavailable");
        }
        
        private static string GetString(string stringKey) {
            return GetLocalizedString(stringKey) ?? resourceMan.GetString(stringKey);
        }
        
        private static string GetLocalizedString(string stringKey) {
            if (resourceManLocalized == null) {
                return null;
            }
            return resourceManLocalized.GetString(stringKey);
        }
        
        internal static string dxTY(string stringKey, object[] args) {
            string s;
            if ((nxTn.resourceManLocalized != null) || (nxTn.resourceMan != null)) {
                s = GetString(stringKey);
                if ((s != null)) {
                    if (((args == null) 
                                || (args.Length == 0))) {
                        return s;
                    }
                    s = string.Format(global::System.Globalization.CultureInfo.CurrentCulture, s, args);
                    return s;
                }
                return GetString("Unavailable");
            }
            return stringKey + " (Unavailable)";
        }

        /// <summary>
        ///  Returns the input gestures stored under stringKey + "Key" with the display strings stored under stringKey + "KeyDisplayString".
        /// </summary>
        /// <param name="stringKey">The input gesture stringKey</param>
        [CanBeNull]
        internal static global::System.Windows.Input.InputGestureCollection GxTt(string stringKey) {
            return CreateGestures(stringKey + "Key", stringKey + "KeyDisplayString");
        }

        /// <summary>
        ///  Returns the <see cref="System.Windows.Input.InputGestureCollection"/> for the given gesture key and display string key. Both
        ///  are looked up in the resources. For shortcuts with multiple gestures, 
        ///  the gestures and the display strings have to be separated by ';' in the resource file.
        /// </summary>
        [CanBeNull]
        private static global::System.Windows.Input.InputGestureCollection CreateGestures(string gestureKeys, string displayString) {
            if ((resourceManLocalized == null) && (resourceMan == null)) {
                global::System.Windows.Input.InputGestureCollection returnValue = new global::System.Windows.Input.InputGestureCollection();
                returnValue.Seal();
                return returnValue;
            }
            if (string.IsNullOrEmpty(gestureKeys = GetString(gestureKeys))) {
                return null;
            }
            if (string.IsNullOrEmpty(displayString = GetString(displayString))) {
                displayString = string.Empty;
            }
            global::System.Windows.Input.InputGestureCollection gestures = new global::System.Windows.Input.InputGestureCollection();
            string[] keys = gestureKeys.Split(';');
            string[] dKeys = displayString.Split(';');
            for (int i = 0; (i < keys.Length); i += 1) {
                string s = (dKeys.Length == 0) 
                            ? string.Empty
                            : ("," + dKeys[global::System.Math.Min(dKeys.Length - 1, i)]);
                if ((s.Length < 2)) {
                    s = string.Empty;
                }
                try {
                    System.Windows.Input.InputGesture gesture = converter.ConvertFromInvariantString(keys[i] + s) as System.Windows.Input.InputGesture;
                    if ((gesture != null)) {
                        gestures.Add(gesture);
                    }
                }
                catch (NotSupportedException) {
                }
            }
            gestures.Seal();
            if ((gestures.Count <= 0)) {
                return null;
            }
            return gestures;
        }

        internal static global::System.Windows.Input.RoutedUICommand lxTz(string stringKey, global::System.Type ownerType) {
            return new System.Windows.Input.RoutedUICommand(d(stringKey), stringKey, ownerType, nxTn.GxTt(stringKey));
        }
    }
}
