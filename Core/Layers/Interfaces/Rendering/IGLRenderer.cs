namespace Core.Layers.Interfaces.Rendering
{
    /// <summary>
    /// A renderer that draws itself with OpenGL into the current context, called by a 3D render
    /// strategy after the camera images.
    /// </summary>
    public interface IGLRenderer
    {
        /// <summary>Draws with the matrices the caller has loaded.</summary>
        void Render();
    }
}
