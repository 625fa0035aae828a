/*
 * A tool that reports each finished drawing, with its feature, through DrawingComplete.
 */
using System;

namespace ObneNex.Interfaces
{
	public interface IDrawTool:ITool
    {
		event EventHandler<DrawingCompleteEventArgs> DrawingComplete;
    }
}
