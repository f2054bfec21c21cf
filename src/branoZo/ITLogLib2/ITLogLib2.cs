using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace branoZo.ITLogLib2
{
	/// <summary>An output channel encapsulates the output target. Apart from
	/// a simple quick log method, it creates log messages.</summary>
	public partial class ITOutputLogChannel
	{
		private string m_Name;
		private unsafe std.b* m_pNameAsCxxString;

		/// <summary>Single step logging done in one method, using the info level.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool QuickLog(string Module, string Case, string Text)
		{
			// Same as the four-argument overload with the level fixed to LEVEL_INFO.
			return QuickLog(Module, Case, Text, ITLogLevel.LEVEL_INFO);
		}

		/// <summary>Create a log message with the info level.</summary>
		public ITLogMsg CreateLogMsg(string Module, string Case)
		{
			return CreateLogMsg(Module, Case, ITLogLevel.LEVEL_INFO);
		}

		/// <summary>Create a log message. This method lets you specify the log level.</summary>
		public ITLogMsg CreateLogMsg(string Module, string Case, ITLogLevel LogLevel)
		{
			// The message is bound to the channel by its managed Name; it holds no reference to
			// this channel object.
			return new ITLogMsg(Module, Case, LogLevel, Name);
		}

		/// <summary>Obtain the path and file name of the current log file.</summary>
		public unsafe string CurrentLogFile
		{
			get
			{
				// The native name string is passed straight through; the returned native text is
				// copied into a new managed string.
				return new string(Module1.GetCurrentLogFile(GetNameAsSzStr()));
			}
		}

		/// <summary>The name as it was passed to the log channel's constructor.</summary>
		public string Name { get { return m_Name; } }

		/// <summary>Determine if the output channel is open.</summary>
		public unsafe bool IsOpen
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.IsChannelOpen(GetNameAsSzStr());
			}
		}

		private unsafe sbyte* GetNameAsSzStr()
		{
			// Returns the character data of the native string held in m_pNameAsCxxString, without
			// copying it, for the native calls that take the channel name.
			return Module1.cu(m_pNameAsCxxString);
		}
	}

	// ----------------------------------------------------------------

	/// <summary>Global state of the log library.</summary>
	public class ITLogLib
	{
		//---Constructor

		private ITLogLib() {}

		//--- Methods


		/// <summary>Close the Log Library and clean up.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Deinitialize()
		{
			// The bool result is passed through unchanged.
			return (Module1.DeinitializeLib() == true ? 1 : 0) != 0;
		}

		//--- Properties

		/// <summary>Determine if the log library has been initialized.</summary>
		public static bool IsInitialized
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return Module1.IsLibInitialized();
			}
		}

		/// <summary>The path and file name of the logging config file.</summary>
		public unsafe static string ConfigFile
		{
			get
			{
				return new string(Module1.GetConfigFile());
			}
		}

		/// <summary>The last Error Description.</summary>
		public unsafe static string LastErrorDescription
		{
			get
			{
				return new string(Module1.GetLastErrorDescription());
			}
		}

		/// <summary>The last Error Code.</summary>
		public static short LastErrorCode
		{
			get
			{
				return Module1.GetLastErrorCode();
			}
		}
	};

	// ----------------------------------------------------------------

	/// <summary>A TraceListener that sends any received message to the ITLogLib2.</summary>
	public partial class ITLogTraceListener : TraceListener
	{
		unsafe protected ITLogMsgX * m_pLogMsgCxx = null;
		protected bool m_bWaitForWriteLineToOutput = false;
		protected bool m_bWritingIndent = false;

		public override void Flush()
		{}

		public override unsafe void Close()
		{
			// Commits the pending message before the library is shut down, because committing
			// after DeinitializeLib would reach a library that is no longer running.
			Module1.CommitLogMsg(m_pLogMsgCxx);

			// Shuts down the whole native library, not only this listener, so other channels stop
			// working after Close.
			Module1.DeinitializeLib();                
		}
	};
}
