/*
 * Application exception whose Message also reports the inner exception's message, with an extra
 * format-string constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace JetBrains.TeamCity.Common.ErrorHandling {
  public class TeamCityException : System.ApplicationException {
    public TeamCityException(string message) : base(message) {
    }

    /// <summary>
    /// Formatting uses string.Format, so the braces in messageFormat must match the supplied args.
    /// </summary>
    public TeamCityException(string messageFormat, params object[] args)
      : this(string.Format(messageFormat, args)) {
    }

    public TeamCityException(string message, System.Exception innerException) : base(message, innerException) {}
    public TeamCityException(SerializationInfo message, StreamingContext context):base(message, context) {}

    protected TeamCityException() : base() {}

    /// <summary>
    /// Example: "Load failed" with inner "Timeout" gives "Load failed", a newline, then " Caused
    /// by: Timeout"; without an inner exception it still ends in a newline.
    /// </summary>
    public override string Message {
      get {
        StringBuilder message = new StringBuilder();
        message.AppendLine(base.Message);
        if(this.InnerException != null)
          message.AppendFormat(" Caused by: {0}", this.InnerException.Message);

        return message.ToString();
      }
    }
  }
}
