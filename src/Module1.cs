/*
 * Declares native entry points of ITLogLib, the C runtime and stream and string routines, and adds
 * the managed helpers that the branoZo.ITLogLib2 classes call. Managed strings go to native code
 * as ANSI copies in HGlobal memory from CreateUnmanagedString, freed right after each call. A
 * channel name lives longer, as a native string object built on malloc memory by
 * CxxStringConstruct and read back by CxxStringChars. Two allocators are in play: HGlobal blocks
 * go back through Marshal.FreeHGlobal, and blocks from @new go back through delete.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ostream* StreamWrite(ostream* p0, byte p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ostream* StreamFlush(ostream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe int memcmp(void* p0, void* p1, uint p2);

	/// <summary>
	/// Counts the bytes before the terminating zero; CxxStringCopy adds one so that the zero is
	/// copied as well.
	/// </summary>
	[DllImport("msvcrt")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe uint strlen(sbyte* p0);

	/// <summary>
	/// Reports whether the library is initialized; ITLogLib.IsInitialized returns this value
	/// unchanged.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool IsLibInitialized();

	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetConfigFile();

	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLastErrorDescription();

	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static short GetLastErrorCode();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool InitializeLib(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool InitializeLibEx(sbyte* p0, sbyte* p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* AppendString(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* CopyString(sbyte* p0, sbyte* p1);

	/// <summary>
	/// ITLogLib2.Commit, the trace listener's commit step and Close all pass their message pointer
	/// here; the shown callers other than Commit ignore the returned bool.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool CommitLogMsg(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool CancelLogMsg(ITLogMsgX* p0);

	/// <summary>
	/// Fills a block made by CreateLogMsgX, taking module, case, the level as an int, and the
	/// channel name, in that order.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void InitLogMsg(ITLogMsgX* p0, sbyte* p1, sbyte* p2, int p3, sbyte* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool IsLogMsgCommitted(ITLogMsgX* p0);

	/// <summary>
	/// Appends a zero-terminated ANSI text to a message; every shown caller frees that text with
	/// FreeHGlobal right after this returns.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ITLogMsgX* LogMsgWrite(ITLogMsgX* p0, sbyte* p1);

	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static bool DeinitializeLib();

	[DllImport("msvcrt", EntryPoint = "malloc")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void* @new(uint p0);

	[DllImport("msvcrt", EntryPoint = "free")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static void exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ostream* StreamWrite(ostream* p0, sbyte* p1);

	/// <summary>
	/// CommitPendingLogMsg hands the pointer returned here to delete, so the block from
	/// CreateLogMsgX is freed through this return value.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public extern static unsafe ITLogMsgX* DestroyLogMsg(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void WriteQuickLog(sbyte* p0, sbyte* p1, sbyte* p2, short p3, sbyte* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* StrStreamData(CCStrStream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool QuickLogText(sbyte* p0, sbyte* p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe CCStrStream* StrStreamAssign(CCStrStream* p0, CCStrStream* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe CCStrStream* StrStreamAssign(CCStrStream* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe int StrStreamLength(CCStrStream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void StrStreamClear(CCStrStream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void StrStreamListClear(CCStrStreamList* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe CCStrStream* StrStreamAppend(CCStrStream* p0, CCStrStream* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool StrStreamEquals(CCStrStream* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void StrStreamTrim(CCStrStream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe int StrStreamSplit(CCStrStreamList* p0, CCStrStream* p1, sbyte* p2, bool p3);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public extern static unsafe CCStrStream* StrStreamConstruct(CCStrStream* p0, CCStrStream* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public extern static unsafe CCStrStreamList* StrStreamListConstruct(CCStrStreamList* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe CCStrStream* StrStreamAppend(CCStrStream* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public extern static unsafe CCStrStream* StrStreamConstruct(CCStrStream* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SpecialName]
	public extern static unsafe CCStrStream* StrStreamConstruct(CCStrStream* p0, sbyte* p1, int p2);

	/// <summary>
	/// The level arrives as a short; QuickLog casts ITLogLevel to short, so LEVEL_WARNING is passed
	/// as 1.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool QuickLogWithLevel(sbyte* p0, sbyte* p1, sbyte* p2, short p3, sbyte* p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* TranslateString(sbyte* p0);

	/// <summary>
	/// Called by the ITOutputLogChannel constructor with the native channel name; that constructor
	/// ignores the returned bool.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool OpenChannel(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool CloseChannel(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool LogMsgAddAttribute(ITLogMsgX* p0, sbyte* p1, sbyte* p2, bool p3, bool p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool LogMsgAddAttribute(ITLogMsgX* p0, sbyte* p1, int* p2, bool p3, bool p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool LogMsgAddAttribute(ITLogMsgX* p0, sbyte* p1, double* p2, bool p3, bool p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool LogMsgAddAttribute(ITLogMsgX* p0, sbyte* p1, float* p2, bool p3, bool p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ITLogMsgX* LogMsgWrite(ITLogMsgX* p0, int* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ITLogMsgX* LogMsgWrite(ITLogMsgX* p0, double* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe ITLogMsgX* LogMsgWrite(ITLogMsgX* p0, float* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool IsLogMsgEnabled(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void SetLogMsgLevel(ITLogMsgX* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe short GetLogMsgLevel(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void SetLogMsgType(ITLogMsgX* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLogMsgModule(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLogMsgCase(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLogMsgChannel(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLogMsgText(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetLogMsgTime(ITLogMsgX* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool SetLogMsgChannel(ITLogMsgX* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe void StrStreamFill(CCStrStream* p0, sbyte p1, uint p2);

	/// <summary>
	/// CurrentLogFile copies the returned characters into a managed string at once, and does not
	/// free the native text.
	/// </summary>
	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe sbyte* GetCurrentLogFile(sbyte* p0);

	[DllImport("ITLogLib")]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool IsChannelOpen(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool SetChannelProperty(sbyte* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public extern static unsafe bool GetChannelProperty(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Called only from DllMain, and only with the module handle it received.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe int DisableThreadLibraryCalls(HINSTANCE__* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
	public extern static unsafe int NativeDllMain(void* p0, uint p1, void* p2);

	/// <summary>
	/// Releases the HGlobal block whose address the wrapper holds; the wrapper itself is neither
	/// freed nor cleared, so the stored address stays in it after the call.
	/// </summary>
	public static unsafe void FreeUnmanagedString(CAutoUnmgdStrNeverNull* c)
	{
		// The first field of the wrapper holds the HGlobal address as a whole pointer; zero means
		// nothing was allocated, so nothing is freed.
		long hGlobal = *(long*)c;
		if (hGlobal != 0)
		{
			Marshal.FreeHGlobal(new IntPtr(hGlobal));
		}
	}

	/// <summary>
	/// Returns whatever stream pointer StreamFlush gives back, without adding any behavior of its
	/// own.
	/// </summary>
	public static unsafe ostream* flush(ostream* _outs)
	{
		return StreamFlush(_outs);
	}

	[SpecialName]
	public static unsafe std.string_wrapper* CxxStringConstruct(std.string_wrapper* c, sbyte* s)
	{
		// Allocates the string object that CxxStringCopy builds from s on the native heap; the
		// wrapper c only stores a pointer to it.
		void* memory = @new((uint)sizeof(std.basic_string));
		// Set only after the constructor call returns, so an exception thrown inside CxxStringCopy
		// leaves it false and the finally block releases the raw memory.
		bool constructed = false;
		std.basic_string* value;
		try
		{
			// When @new returns null, CxxStringCopy is skipped and the wrapper ends up holding a
			// null string pointer.
			if (memory != null)
			{
				value = CxxStringCopy(memory, s);
			}
			else
			{
				value = null;
			}
			constructed = true;
		}
		finally
		{
			// Runs only when CxxStringCopy threw; the exception still propagates after the memory
			// is released.
			if (!constructed)
			{
				delete(memory);
			}
		}
		*(long*)((byte*)c + 4) = (long)value;
		*(int*)c = 0;
		// c now holds the string pointer at byte offset 4, the same offset CxxStringChars reads it
		// from.
		return c;
	}

	/// <summary>
	/// Frees only the character buffer, and only while the flag at offset 8 is nonzero. It then
	/// clears the flag and the pointer, so a second call does nothing. The block holding the string
	/// object itself is not released here.
	/// </summary>
	public static unsafe void CxxStringDestroy(std.basic_string* c)
	{
		if (*(int*)((byte*)c + 8) != 0)
		{
			delete((void*)*(long*)c);
			*(int*)((byte*)c + 8) = 0;
			*(long*)c = 0;
		}
	}

	/// <summary>
	/// Builds the native string in Memory: a copy of s in a buffer from @new at offset 0, and the
	/// ownership flag at offset 8 set, so that CxxStringDestroy releases the buffer.
	/// </summary>
	public static unsafe std.basic_string* CxxStringCopy(void* Memory, sbyte* s)
	{
		// For s = "abc", strlen gives 3 and size becomes 4, so the copy includes the terminating
		// zero and readers get a properly terminated string.
		uint size = strlen(s) + 1;
		void* buffer = @new(size);
		// Destination and copy length are both size, so the copy fits the buffer exactly.
		Buffer.MemoryCopy(s, buffer, size, size);
		*(long*)Memory = (long)buffer;
		*(int*)((byte*)Memory + 8) = 1;
		return (std.basic_string*)Memory;
	}

	/// <summary>
	/// Returns the characters of the native string that the wrapper c points to, without copying them.
	/// </summary>
	public static unsafe sbyte* CxxStringChars(std.string_wrapper* c)
	{
		// Two reads happen here. The 64-bit value at offset 4 of the wrapper gives the string
		// object, and the first 8 bytes of that object give the character buffer that
		// CxxStringCopy filled.
		return (sbyte*)*(long*)*(long*)((byte*)c + 4);
	}

	/// <summary>
	/// The constructor stores the name, builds its native copy and opens the channel.
	/// ITLogTraceListener calls this only for that effect and discards the returned object.
	/// </summary>
	public static branoZo.ITLogLib2.ITOutputLogChannel CreateOutputLogChannel(String LogChannelName)
	{
		return new branoZo.ITLogLib2.ITOutputLogChannel(LogChannelName);
	}

	/// <summary>
	/// Makes a native log message for the channel ChannelName: @new of sizeof(ITLogMsgX), then
	/// InitLogMsg. DestroyLogMsg and delete release it.
	/// </summary>
	public static unsafe ITLogMsgX* CreateLogMsgX(String Module, String Case, branoZo.ITLogLib2.ITLogLevel LogLevel, String ChannelName)
	{
		ITLogMsgX* pLogMsg = (ITLogMsgX*)@new((uint)sizeof(ITLogMsgX));
		// Any of these three may be null when CreateUnmanagedString fails; it is passed to
		// InitLogMsg unchanged.
		sbyte* pModule = CreateUnmanagedString(Module);
		sbyte* pCase = CreateUnmanagedString(Case);
		sbyte* pChannel = CreateUnmanagedString(ChannelName);
		// The level is passed as its enum value, from LEVEL_ERROR = 0 up to LEVEL_DEBUG = 3, so
		// LEVEL_INFO arrives as 2.
		InitLogMsg(pLogMsg, pModule, pCase, (int)LogLevel, pChannel);
		// The ANSI copies exist only for the InitLogMsg call and are released as soon as it
		// returns.
		Marshal.FreeHGlobal((IntPtr)pModule);
		Marshal.FreeHGlobal((IntPtr)pCase);
		Marshal.FreeHGlobal((IntPtr)pChannel);
		return pLogMsg;
	}

	/// <summary>
	/// Makes an ANSI copy of s in HGlobal memory, which the caller must release with
	/// Marshal.FreeHGlobal. On an ArgumentException or OutOfMemoryException it returns null instead
	/// of throwing.
	/// </summary>
	public static unsafe sbyte* CreateUnmanagedString(String s)
	{
		sbyte* result = null;
		try
		{
			result = (sbyte*)Marshal.StringToHGlobalAnsi(s);
		}
		catch (ArgumentException)
		{
		}
		catch (OutOfMemoryException)
		{
		}
		// A null result from a failed conversion still flows to callers, whose FreeHGlobal calls
		// then receive a zero pointer.
		return result;
	}

	/// <summary>
	/// For reason value 1 it calls DisableThreadLibraryCalls with its module handle; for every
	/// reason it returns 1.
	/// </summary>
	public static unsafe int DllMain(HINSTANCE__* hInstance, uint dwReason, void* lpReserved)
	{
		if (dwReason == 1)
		{
			DisableThreadLibraryCalls(hInstance);
		}
		return 1;
	}
}
