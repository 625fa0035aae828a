/*
 * Exposes an OpenTK graphics context and ways to lock its producer, either directly or around a
 * callback.
 */
using System;
using OpenTK.Graphics;

namespace ObneNex.Interfaces
{
	public interface IGraphicsContextProvider
	{
		IGraphicsContext GraphicsContext { get; }

		IGraphicsContextHandle LockProducer();

		void LockProducerInvoked(Action callback);
	}
}
