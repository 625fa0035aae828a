/*
 * Runs the converter as a console process: Main builds a LadybugConverter with a shared Ladybug
 * context and no graphics provider, then keeps the process alive in an endless sleep loop.
 */
using System;
using System.Threading;
using Core.Utils.LadyBug;
using ObneNex.Interfaces;

namespace Core.Convertors.LadybugConvertor
{
	class Program
	{
		private static void Usage()
		{
			Console.WriteLine("Invalid IP\nUsage: {0} <IP of storage>", Environment.GetCommandLineArgs()[0]);
		}

		/// <summary>
		/// The converter's Ladybug context: made on first use and locked by one caller at a time.
		/// </summary>
		private sealed class ContextProvider : ILadybugContextProvider, ILadybugContextHandle
		{
			private IntPtr _context;

			public IntPtr Context { get { return _context; } }

			public ILadybugContextHandle LockContext()
			{
				// The monitor is entered before the zero check, so the context is created once.
				// The lock stays held until the returned handle is disposed, so each LockContext
				// call needs exactly one Dispose.
				Monitor.Enter(this);
				if (_context == IntPtr.Zero)
					Ladybug.CreateContext(out _context);
				return this;
			}

			void IDisposable.Dispose()
			{
				Monitor.Exit(this);
			}
		}

		static void Main(string[] args)
		{
			LadybugConverter converter = new LadybugConverter(new ContextProvider(), null);

			while (true)
			{
				System.Threading.Thread.Sleep(5000);
			}
		}
	}
}
