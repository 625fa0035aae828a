using System.Drawing;

namespace Core.Utils
{
    /// <summary>
    /// delegate for the draw back buffer function
    /// </summary>
    public delegate void DrawBackBufferDelegate( Graphics g );
}
