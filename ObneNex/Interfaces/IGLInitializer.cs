namespace ObneNex.Interfaces
{
	// This interface is meant to initialize an OpenGL context on a thread that created that GL context.
	// His interface exists in those situations where the thread that is allowed to create resources is not a form's thread.
	// This interface is implemented by a TWSGLControl:GLControl to initialize a GraphicsContext.
	// New instances of TWSGLControl:GLControl allways have to be aware of the implementation of this interface.
	public interface IGLInitializer
	{
		/// <summary>
		/// Must run on the thread that created the GL context, which may differ from the form
		/// thread.
		/// </summary>
		void Initialize();
	}
}
