namespace JetBrains.PsiFeatures.VisualStudio.ReSpeller.Resources {
    using System;
    using JetBrains.Application.I18n;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Strings {
        
        private static readonly global::JetBrains.Util.ILogger ourLog;
        
        private static global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager> ourResourceManager = null;
        
        static Strings() {
            ourLog = global::JetBrains.Util.Logging.Logger.GetLogger("JetBrains.PsiFeatures.VisualStudio.ReSpeller.Resources.Strings");
            global::JetBrains.Application.I18n.CultureContextComponent.Instance.Change.Advise(global::JetBrains.Lifetimes.Lifetime.Eternal, delegate(global::JetBrains.DataFlow.PropertyChangedEventArgs<global::JetBrains.Application.I18n.CultureContextComponent> args) {
                global::JetBrains.Application.I18n.CultureContextComponent instance = args.HasNew ? args.New : null;
                if ((instance == null)) {
                    ourResourceManager = null;
                    return;
                }
                ourResourceManager = new global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager>(() => instance.CreateResourceManager("JetBrains.PsiFeatures.VisualStudio.ReSpeller.Resources.Strings", typeof(Strings).Assembly));
            });
        }
        
        /// <summary>
        ///   The resource manager, lazily initialized, depending on current culture. In fact, [is] never null
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::JetBrains.Application.I18n.JetResourceManager ResourceManager {
            get {
                global::System.Lazy<global::JetBrains.Application.I18n.JetResourceManager> resourceManager = ourResourceManager;
                if ((resourceManager == null)) {
                    return global::JetBrains.Application.I18n.ErrorJetResourceManager.Instance;
                }
                return resourceManager.Value;
            }
        }

        /// <summary>
        ///   Formats a UI text using language-aware plural rules using markup <![CDATA[{<?> plural text | <?> plural text ...}]]> and current <see cref="M:System.Threading.Thread.CurrentUiCulture"/>; is never null.
        /// </summary>
        /// <param name="format">Format string with placeholders that should be formatted</param>
        /// <param name="args">Placeholders which will be formatted by plural resource key implementation and which plural variants should be concidered when selecting variant</param>
        /// <returns>Formatted string</returns>
        public static string Choice(string format, params object[] args) {
            global::System.IFormatProvider formatter = ResourceManager.ChoiceFormatter;
            if ((formatter == null)) {
                return "???";
            }
            return string.Format(formatter, format, args);
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot find selected dictionary on the disk..
        /// </summary>
        /// <remarks>
        ///   Generated as resource item</remarks>
        public static string DictionaryFile_NotFoundOnDisk_Text {
            get {
                return ResourceManager.GetString("DictionaryFile_NotFoundOnDisk_Text", null);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot find affix file on the disk..
        /// </summary>
        /// <remarks>
        ///   Generated as resource item</remarks>
        public static string AffixFile_NotFoundOnDisk_Text {
            get {
                return ResourceManager.GetString("AffixFile_NotFoundOnDisk_Text", null);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Installed dictionaries.
        /// </summary>
        /// <remarks>
        ///   Generated as resource item</remarks>
        public static string InstalledDictionariesSettingDescription {
            get {
                return ResourceManager.GetString("InstalledDictionariesSettingDescription", null);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Installed dictionaries in Settings -&gt; Environment -&gt; ReSpeller section of MelbeTra/Rider settings.
        /// </summary>
        /// <remarks>
        ///   Generated as resource item</remarks>
        public static string ReSpellerInstalledDictionariesSettingDescription {
            get {
                return ResourceManager.GetString("ReSpellerInstalledDictionariesSettingDescription", null);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Use bundled dictionaries.
        /// </summary>
        /// <remarks>
        ///   Generated as resource item</remarks>
        public static string UseBundledDictionarySettingDescription {
            get {
                return ResourceManager.GetString("UseBundledDictionarySettingDescription", null);
            }
        }
    }
}
