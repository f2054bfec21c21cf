using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The native types that Module1's externs take, as value types. Managed code only passes pointers
// to them; a size is given where managed code allocates one.

[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct ostream
{
}

[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct CCStrStream
{
}

[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct CCStrStreamList
{
}

/// <summary>The native log message; its size is sizeof(ITLogMsgX) in the native library.</summary>
[StructLayout(LayoutKind.Sequential, Size = 136), NativeCppClass]
public struct ITLogMsgX
{
}

[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct HINSTANCE__
{
}

[StructLayout(LayoutKind.Sequential), NativeCppClass]
internal struct CAutoUnmgdStrNeverNull
{
}

namespace std
{
	/// <summary>The wrapper that holds a pointer to the native string at offset 4.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
	internal struct string_wrapper
	{
	}

	/// <summary>The native string: its buffer pointer at offset 0, its ownership flag at 8.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
	internal struct basic_string
	{
	}
}
