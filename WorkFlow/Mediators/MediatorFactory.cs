/*
 * Creates a plain Mediator and returns it as IMediator.
 */
using WorkFlow.Interfaces;


namespace WorkFlow.Mediators
{
	public static class MediatorFactory
	{
		public static IMediator CreateMediator()
		{
			return new Mediator();
		}
	}
}
