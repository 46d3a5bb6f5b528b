// Stand-in for the analytics SDK (Fabric Answers): each event is printed.
using System;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogSignUp(string method, bool success)
		{
			Console.WriteLine("Answers LogSignUp " + method + " " + success);
		}

		public static void LogLogin(string method, bool success)
		{
			Console.WriteLine("Answers LogLogin " + method + " " + success);
		}
	}
}
