/*
 * Runs the library end to end in a new temporary folder, made the current directory, where the
 * config file is written and the log files land. Channels are opened from that config, and one of
 * them fails to open. Entries then go out through QuickLog, multi-part messages and a trace
 * listener, and Trace.Close ends the library before the log file is read back and printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using branoZo.ITLogLib2;

/// <summary>Uses every part of the library in a fresh folder and prints the log file's path and lines.</summary>
class Program
{
	static void Main()
	{
		Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ITLogLib2Example-" + Guid.NewGuid().ToString("N"))).FullName);
		// Broken points into a subfolder that is never created, so its channel fails to open and
		// records an error.
		File.WriteAllText("ITLogLib.cfg", "# ChannelName=log file path\nApp=app-main.log\nBroken=missing/broken.log\n");
		Console.WriteLine("IsInitialized before the first channel: " + ITLogLib.IsInitialized);

		ITOutputLogChannel channel = new ITOutputLogChannel("App");
		Console.WriteLine("Channel " + channel.Name + ": IsOpen " + channel.IsOpen + ", IsInitialized " + ITLogLib.IsInitialized + ", ConfigFile " + ITLogLib.ConfigFile);
		// A channel that is missing from the config gets a default log file named after it.
		Console.WriteLine("Channel Other, not in the config file: CurrentLogFile " + new ITOutputLogChannel("Other").CurrentLogFile);
		ITOutputLogChannel broken = new ITOutputLogChannel("Broken");
		Console.WriteLine("Channel " + broken.Name + ": IsOpen " + broken.IsOpen + ", error " + ITLogLib.LastErrorCode + ": " + ITLogLib.LastErrorDescription);

		channel.QuickLog("Main", "Start", "hello");
		channel.QuickLog("Main", "Disk", "low space", ITLogLevel.LEVEL_WARNING);
		foreach (ITLogMsg message in new[] { channel.CreateLogMsg("Main", "Order"), channel.CreateLogMsg("Main", "Order", ITLogLevel.LEVEL_ERROR) })
		{
			message.Write("order 42");
			message.Write(" failed");
			// The second Commit on the same message returns false.
			Console.WriteLine("Commit: " + message.Commit() + ", again: " + message.Commit());
		}

		Trace.Listeners.Add(new ITLogTraceListener("App"));
		Trace.WriteLine("started");
		Trace.Indent();
		Trace.WriteLine("step one");
		Trace.Unindent();
		Trace.Write("a");
		// The path is taken while the channel is still open, because Trace.Close deinitializes the
		// library and closes the channel with it.
		string logFile = channel.CurrentLogFile;
		Trace.Close();
		Console.WriteLine("After Trace.Close: IsInitialized " + ITLogLib.IsInitialized + ", QuickLog " + channel.QuickLog("Main", "Stop", "bye") + ", error " + ITLogLib.LastErrorDescription);

		Console.WriteLine("Log file: " + logFile);
		foreach (string line in File.ReadAllLines(logFile))
		{
			Console.WriteLine(line);
		}
	}
}
