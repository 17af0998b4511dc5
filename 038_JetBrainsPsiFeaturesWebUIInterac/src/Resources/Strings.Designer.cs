namespace JetBrains.PsiFeatures.Web.UIInteractive.Resources {
  using JetBrains.Application.I18n;
  using System;
  using System.ComponentModel;


  /// <summary>
  ///  A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode()]
  public static class Strings {

    private static readonly JetBrains.Util.ILogger ourLog = JetBrains.Util.Logging.Logger.GetLogger("JetBrains.PsiFeatures.Web.UIInteractive.Resources.Strings");

    static Strings() {
      CultureContextComponent.Instance.Change.Advise(JetBrains.Lifetimes.Lifetime.Eternal, args => {
        var instance = args.HasNew ? args.New : null;
        if (instance != null) {
          ourResourceManager = new Lazy<JetBrains.Application.I18n.JetResourceManager>(() => instance.CreateResourceManager("JetBrains.PsiFeatures.Web.UIInteractive.Resources.Strings", typeof(Strings).Assembly));
        } else {
          ourResourceManager = null;
        }
      });
    }
    
    private static Lazy<global::JetBrains.Application.I18n.JetResourceManager> ourResourceManager = null;
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::JetBrains.Application.I18n.JetResourceManager ResourceManager {
      get {
        var instance = ourResourceManager;
        if (instance == null) return JetBrains.Application.I18n.ErrorJetResourceManager.Instance;
        return instance.Value;
      }
    }
    
    public static string Choice(string format, params object[] args) {
      var choiceFormatter = ResourceManager.ChoiceFormatter;
      if (choiceFormatter == null) return "???";
      return string.Format(choiceFormatter, format, args);
    }
  }
}
