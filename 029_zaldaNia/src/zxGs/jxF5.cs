namespace zxGs;

/// <summary>
/// Point implementation that is bound to the current location of a port.
/// </summary>
internal sealed class jxF5:jxy3{
	/// <summary>
	/// Both coordinates are evaluated anew on every read, so the point follows the port's position
	/// as it changes.
	/// </summary>
	public double X{
		get{
			return boundPort.m0yL.D0L6.GetLocation(boundPort,boundPort.m0yL).X;
			}
		}
	public double Y{
		get{
			return boundPort.m0yL.D0L6.GetLocation(boundPort,boundPort.m0yL).Y;
			}
		}
	[Fxfb]
	private readonly YxZ2 boundPort;
	/// <summary>
	/// Initializes a new instance of the <see cref="T:zxGs.jxF5"/> class.
	/// </summary>
	/// <param name="port">The port to bind.</param>
	public jxF5([Fxfb]YxZ2 port){
		boundPort=port;
		}
	}
