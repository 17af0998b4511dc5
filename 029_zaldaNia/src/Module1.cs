/// <summary>
/// Provides a static Initialize method whose body is empty, so calling it does nothing.
/// </summary>
internal class Module1{
	internal static void Initialize(){
	}
}
