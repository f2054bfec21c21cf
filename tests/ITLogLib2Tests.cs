/*
 * xUnit tests of channels, log messages, library state and the trace listener. Every test class
 * inherits InTempFolder, so each test gets its own current directory and ends with the library
 * deinitialized. The library state is static, so tests that assert IsInitialized is false at the
 * start depend on that reset. Log files are read back through Entries, which drops the time stamp,
 * and through Texts, which keeps only the message text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace branoZo.ITLogLib2.Tests
{
	/// <summary>Each test runs in a fresh folder made the current directory, where the stand-in
	/// reads its config file and writes its log files, and deinitializes the library when done.</summary>
	public abstract class InTempFolder : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so this captures the directory that
		/// was current before the switch to the temporary folder.
		/// </summary>
		private readonly string m_PreviousDirectory = Directory.GetCurrentDirectory();
		protected readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ITLogLib2Tests-" + Guid.NewGuid().ToString("N"));

		protected InTempFolder()
		{
			Directory.CreateDirectory(m_Folder);
			Directory.SetCurrentDirectory(m_Folder);
		}

		public void Dispose()
		{
			// Deinitializing first closes the channels and resets the static state before the
			// folder is left and deleted along with its log files.
			ITLogLib.Deinitialize();
			Directory.SetCurrentDirectory(m_PreviousDirectory);
			Directory.Delete(m_Folder, true);
		}

		/// <summary>The entries of a log file, each checked for its time stamp and returned without it.</summary>
		protected static string[] Entries(string LogFile)
		{
			string[] lines = File.ReadAllLines(LogFile);
			// A stamp is a 19-character date and time plus a tab, 20 characters in all, which is
			// why Substring(20) starts at the level.
			Assert.All(lines, line => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\t", line));
			return lines.Select(line => line.Substring(20)).ToArray();
		}
	}

	public class OutputLogChannelTests : InTempFolder
	{
		[Fact]
		public void OpensTheChannelOnItsDefaultOrConfiguredLogFile()
		{
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			Assert.True(channel.IsOpen);
			Assert.Equal("App", channel.Name);
			Assert.Equal(Path.Combine(m_Folder, "App.log"), channel.CurrentLogFile);
			Assert.True(File.Exists(channel.CurrentLogFile));

			// Deinitializing lets the next channel read the config file that is written
			// afterwards.
			ITLogLib.Deinitialize();
			File.WriteAllText("ITLogLib.cfg", "# channel=log file\n\nApp=app-main.log\n");
			Assert.EndsWith("/app-main.log", new ITOutputLogChannel("App").CurrentLogFile);
		}

		[Fact]
		public void QuickLogAppendsOneEntryEach()
		{
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			Assert.True(channel.QuickLog("Main", "Start", "hello"));
			Assert.True(channel.QuickLog("Main", "Disk", "low space", ITLogLevel.LEVEL_WARNING));
			Assert.Equal(new[] { "INFO\tMain\tStart\thello", "WARNING\tMain\tDisk\tlow space" }, Entries(channel.CurrentLogFile));
		}

		[Fact]
		public void CreateLogMsgCommitsWhatIsWrittenAsOneEntry()
		{
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			foreach (ITLogMsg message in new[] { channel.CreateLogMsg("Main", "Order"), channel.CreateLogMsg("Main", "Order", ITLogLevel.LEVEL_ERROR) })
			{
				message.Write("order 42");
				message.Write(" failed");
				Assert.True(message.Commit());
			}
			Assert.Equal(new[] { "INFO\tMain\tOrder\torder 42 failed", "ERROR\tMain\tOrder\torder 42 failed" }, Entries(channel.CurrentLogFile));
		}

		[Fact]
		public void ALogMsgIsCommittedOnceAndOnlyOnAnOpenChannel()
		{
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			ITLogMsg message = channel.CreateLogMsg("Main", "Order");
			message.Write("once");
			Assert.True(message.Commit());
			// Committing again writes nothing, so the file keeps a single entry.
			Assert.False(message.Commit());
			Assert.Single(Entries(channel.CurrentLogFile));

			// A message built for a channel name that was never opened cannot commit, and the
			// error names that channel.
			ITLogMsg closed = new ITLogMsg("Main", "Order", ITLogLevel.LEVEL_INFO, "Closed");
			closed.Write("lost");
			Assert.False(closed.Commit());
			Assert.Contains("Closed", ITLogLib.LastErrorDescription);
		}
	}

	public class LibraryStateTests : InTempFolder
	{
		[Fact]
		public void InitializesOnTheFirstChannelAndDeinitializeClosesIt()
		{
			Assert.False(ITLogLib.IsInitialized);
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			Assert.True(ITLogLib.IsInitialized);
			Assert.Equal(Path.Combine(m_Folder, "ITLogLib.cfg"), ITLogLib.ConfigFile);

			Assert.True(ITLogLib.Deinitialize());
			Assert.False(ITLogLib.IsInitialized);
			Assert.False(channel.IsOpen);
			Assert.False(channel.QuickLog("Main", "Start", "hello"));
			Assert.NotEqual(0, ITLogLib.LastErrorCode);
			Assert.Contains("App", ITLogLib.LastErrorDescription);
			// Deinitialize returns false when the library is already down.
			Assert.False(ITLogLib.Deinitialize());
		}

		[Fact]
		public void ALogFileThatCannotBeOpenedLeavesTheChannelClosedWithAnError()
		{
			File.WriteAllText("ITLogLib.cfg", "App=missing/app.log\n");
			ITOutputLogChannel channel = new ITOutputLogChannel("App");
			Assert.False(channel.IsOpen);
			// A channel that failed to open reports an empty log file path.
			Assert.Equal("", channel.CurrentLogFile);
			Assert.NotEqual(0, ITLogLib.LastErrorCode);
			Assert.Contains("missing/app.log", ITLogLib.LastErrorDescription);
		}
	}

	public class TraceListenerTests : InTempFolder
	{
		private class GatheringTraceListener : ITLogTraceListener
		{
			public GatheringTraceListener() : base("App")
			{
				// With this flag set, Write only gathers text, and output waits for WriteLine.
				m_bWaitForWriteLineToOutput = true;
			}
		}

		private static string[] Texts(string LogFile)
		{
			// Entries are tab-separated, and the fourth field is the message text.
			return Entries(LogFile).Select(entry => entry.Split('\t')[3]).ToArray();
		}

		[Fact]
		public void TraceOutputReachesTheLogAndCloseShutsTheLibraryDown()
		{
			ITLogTraceListener listener = new ITLogTraceListener("App");
			Assert.Equal("App", listener.Name);
			Trace.Listeners.Add(listener);
			try
			{
				Trace.WriteLine("started");
				Trace.Indent();
				Trace.WriteLine("step one");
				Trace.Unindent();
				Trace.Write("a");
				// Without waiting, each Trace call makes its own entry, and one indent level adds
				// four spaces.
				Assert.Equal(new[] { "started", "    step one", "a" }, Texts("App.log"));
				Assert.StartsWith("INFO\t", Entries("App.log")[0]);
				Trace.Close();
				Assert.False(ITLogLib.IsInitialized);
			}
			finally
			{
				// Trace.Listeners is shared by the whole process, so the listener is removed even
				// when an assertion fails.
				Trace.Listeners.Remove(listener);
			}
		}

		[Fact]
		public void WaitingForWriteLineGathersWritesAndTheIndentIntoOneEntry()
		{
			GatheringTraceListener listener = new GatheringTraceListener();
			listener.IndentLevel = 1;
			listener.Write("a");
			listener.Write("b");
			// The file exists because it was created when the channel opened, but it holds nothing
			// until WriteLine.
			Assert.Empty(File.ReadAllLines("App.log"));
			listener.WriteLine("c");
			listener.Close();
			Assert.Equal(new[] { "    abc" }, Texts("App.log"));
		}
	}
}
