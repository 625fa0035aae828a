using System;

namespace Core.Convertors.LadybugConvertor
{
	class Program
	{
		private static void Usage()
		{
			Console.WriteLine("Invalid IP\nUsage: {0} <IP of storage>", Environment.GetCommandLineArgs()[0]);
		}

		static void Main(string[] args)
		{
			// The sleep loop keeps the process alive while the storage client delivers frames to
			// the converter's handler; Main returns only by termination.
			LadybugConverter converter = new LadybugConverter(null, null);

			while (true)
			{
				System.Threading.Thread.Sleep(5000);
			}
		}
	}
}
