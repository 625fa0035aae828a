/*
 * Renders a panorama off screen at a requested size, returning the image and its matrices.
 */
using System.Drawing;

namespace ObneNex.Interfaces
{
	public interface ICanRenderPanoramic
	{
		IRenderResult OffScreenRenderPanorama(Size size);
	}
}
