// The start: a stand-in phone that loads QrSample.dll, opens its launcher screen and takes typed commands until quit, end of input, or the app ends.
using System;
using System.Reflection;
using Android;

static class Program
{
	static void Main()
	{
		Device.Start(Assembly.Load("QrSample"));
		string line;
		while (!Device.Ended && (line = Console.ReadLine()) != null && line != "quit")
			Device.Command(line);
	}
}
