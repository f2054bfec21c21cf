using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace branoZo.ITLogLib2
{
	/// <summary>The level of a log entry.</summary>
	public enum ITLogLevel
	{
		LEVEL_ERROR,
		LEVEL_WARNING,
		LEVEL_INFO,
		LEVEL_DEBUG
	}

	/// <summary>An output channel encapsulates the output target. Apart from
	/// a simple quick log method, it creates log messages.</summary>
	public partial class ITOutputLogChannel
	{
		private string m_Name;
		private unsafe std.string_wrapper* m_pNameAsCxxString;

		/// <summary>Create the output channel LogChannelName and open it.</summary>
		public unsafe ITOutputLogChannel(string LogChannelName)
		{
			m_Name = LogChannelName;
			sbyte* pName = Module1.CreateUnmanagedString(LogChannelName);
			m_pNameAsCxxString = Module1.CxxStringConstruct((std.string_wrapper*)Module1.@new((uint)sizeof(std.string_wrapper)), pName);
			Marshal.FreeHGlobal((IntPtr)pName);
			Module1.OpenChannel(GetNameAsSzStr());
		}

		/// <summary>Single step logging done in one method, using the info level.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool QuickLog(string Module, string Case, string Text)
		{
			// Same as the four-argument overload with the level fixed to LEVEL_INFO.
			return QuickLog(Module, Case, Text, ITLogLevel.LEVEL_INFO);
		}

		/// <summary>Single step logging done in one method. This method lets you specify the log level.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool QuickLog(string Module, string Case, string Text, ITLogLevel LogLevel)
		{
			sbyte* pModule = Module1.CreateUnmanagedString(Module);
			sbyte* pCase = Module1.CreateUnmanagedString(Case);
			sbyte* pText = Module1.CreateUnmanagedString(Text);
			bool bLogged = Module1.QuickLogWithLevel(pModule, pCase, pText, (short)LogLevel, GetNameAsSzStr());
			Marshal.FreeHGlobal((IntPtr)pModule);
			Marshal.FreeHGlobal((IntPtr)pCase);
			Marshal.FreeHGlobal((IntPtr)pText);
			return bLogged;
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
			return Module1.CxxStringChars(m_pNameAsCxxString);
		}
	}

	// ----------------------------------------------------------------

	/// <summary>A log message of an output channel: the text written to it is committed to the
	/// channel's log as one entry.</summary>
	public class ITLogMsg
	{
		private unsafe ITLogMsgX* m_pLogMsgX;

		/// <summary>Create a log message for the output channel ChannelName.</summary>
		public unsafe ITLogMsg(string Module, string Case, ITLogLevel LogLevel, string ChannelName)
		{
			m_pLogMsgX = Module1.CreateLogMsgX(Module, Case, LogLevel, ChannelName);
		}

		/// <summary>Append text to the message.</summary>
		public unsafe void Write(string Text)
		{
			sbyte* pText = Module1.CreateUnmanagedString(Text);
			Module1.LogMsgWrite(m_pLogMsgX, pText);
			Marshal.FreeHGlobal((IntPtr)pText);
		}

		/// <summary>Write the message to the channel's log as one entry. Returns false when it was
		/// already committed or the channel isn't open.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Commit()
		{
			return Module1.CommitLogMsg(m_pLogMsgX);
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
			return Module1.DeinitializeLib();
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

		/// <summary>Create the listener, named after the output channel LogChannelName, and open
		/// that channel.</summary>
		public ITLogTraceListener(string LogChannelName) : base(LogChannelName)
		{
			Module1.CreateOutputLogChannel(LogChannelName);
		}

		/// <summary>Add the message to the pending log message. Unless m_bWaitForWriteLineToOutput
		/// is set, it is committed as an entry at once.</summary>
		public override void Write(string message)
		{
			AddToLogMsg(message);
			if (!m_bWaitForWriteLineToOutput && !m_bWritingIndent)
			{
				CommitPendingLogMsg();
			}
		}

		/// <summary>Add the message to the pending log message and commit it as one entry.</summary>
		public override void WriteLine(string message)
		{
			AddToLogMsg(message);
			CommitPendingLogMsg();
			NeedIndent = true;
		}

		private unsafe void AddToLogMsg(string Text)
		{
			// The indent comes back through Write while m_bWritingIndent is set, so it joins the
			// pending message instead of being committed on its own.
			if (NeedIndent && !m_bWritingIndent)
			{
				m_bWritingIndent = true;
				WriteIndent();
				m_bWritingIndent = false;
			}
			if (m_pLogMsgCxx == null)
			{
				m_pLogMsgCxx = Module1.CreateLogMsgX("Trace", "ITLogTraceListener", ITLogLevel.LEVEL_INFO, Name);
			}
			sbyte* pText = Module1.CreateUnmanagedString(Text);
			Module1.LogMsgWrite(m_pLogMsgCxx, pText);
			Marshal.FreeHGlobal((IntPtr)pText);
		}

		private unsafe void CommitPendingLogMsg()
		{
			Module1.CommitLogMsg(m_pLogMsgCxx);
			Module1.delete(Module1.DestroyLogMsg(m_pLogMsgCxx));
			m_pLogMsgCxx = null;
		}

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
