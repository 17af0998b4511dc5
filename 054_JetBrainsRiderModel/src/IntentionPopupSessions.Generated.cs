/*
 * Holds one reactive session slot whose value is an IntentionPopupSession keyed by int. The public
 * constructor creates an empty RdSession, Read restores one from the stream, and once the
 * container is attached Identify assigns its id and Init binds it under "currentSession".
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p><code>
  /// class IntentionPopupSessions {<br/>
  ///   currentSession = session&lt;Int32, IntentionPopupSession&gt;().static(1 ) adviseOnCreation property<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class IntentionPopupSessions : RdBindableBase
  {
    /// <summary>
    /// The only member of this container, so Write, Read, Init and Identify each deal with this
    /// field alone.
    /// </summary>
    [NotNull] private readonly RdSession<int, IntentionPopupSession> _currentSession;
    [NotNull]
    public IRdSession<int, IntentionPopupSession> CurrentSession
    {
      get { return _currentSession; }
    }
    
    /// <summary>
    /// Lets Read hand over the deserialized session; a null argument throws ArgumentNullException.
    /// </summary>
    internal IntentionPopupSessions ([NotNull] RdSession<int, IntentionPopupSession> currentSession) 
    {
      if (currentSession == null) throw new ArgumentNullException("currentSession");
      _currentSession = currentSession;
    }
    public IntentionPopupSessions () : this(new RdSession<int, IntentionPopupSession>()) {}

    #region Serializer
    
    public static IntentionPopupSessions Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var currentSession = RdSession<int, IntentionPopupSession>.Read(ctx, reader);
      return new IntentionPopupSessions(currentSession);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IntentionPopupSessions value)
    {
      RdSession<int, IntentionPopupSession>.Write(ctx, writer, value._currentSession);
    }
    #endregion
    
    
    //IPrintable
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("IntentionPopupSessions (");
      using (printer.IndentCookie())
      {
        printer.Print("currentSession = "); _currentSession.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    
    
    protected override void Init(Lifetime lifetime)
    {
      _currentSession.Bind(lifetime, this, "currentSession");
    }
    
    public override void Identify(IIdentities ids)
    {
      _currentSession.Identify(ids);
    }
  }
}
