/*
 * Declares, for managed code, the native layer's types, statics and entry points, all used through
 * raw pointers. Every struct here has no fields; its StructLayout size alone sets how many bytes
 * it takes, so fields and arrays of it keep native offsets while managed code can only pass its
 * address. Module1 adds static counters, flags and exit-table pointers kept at fixed addresses,
 * plus extern methods implemented in unmanaged code. These cover CAssCLinkCS and CMailConnectCS
 * calls, initialization, a lock object, handles and exit callbacks.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using CrtImplementationDetails;
using MdbConvertAssister;

// ネイティブ層が使う ATL・MFC・Win32 と C++ ランタイムの型、および Module1 のネイティブ側の変数と関数。
// 実体はネイティブ側にあり、型は不透明な型として、関数は Module1.Native.cs と同じ形で宣言する

namespace ATL
{
	/// <summary>
	/// Size = 4 makes the struct exactly four bytes, so a CString field or array element takes that
	/// space while its contents stay unreadable from managed code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct CString { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct CSimpleStringT { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct CStringT { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct IAtlStringMgr { }
}

namespace CrtImplementationDetails
{
	/// <summary>
	/// These three take eight bytes each, unlike the four-byte types; changing any Size shifts
	/// every offset in native data that embeds the type.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct RootHandle { }

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct GcRoot { }

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport { }

	/// <summary>
	/// Takes one byte, the same as a struct with no fields would; the nested State enum has no
	/// named members, so any State value is only a number cast to it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct Progress
	{
		internal enum State { }
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct ThisModule { }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CStringArray { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CUIntArray { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CArchive { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPtrArray { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CObArray { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CPlex { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CDb2Accessor { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CCmdTarget { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CAstDataKeyIO { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CException { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CAssistView { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct COleDispatchDriver { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AFX_MODULE_STATE { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct SBspID { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct tagVARIANT { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _SYSTEMTIME { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _RTL_CRITICAL_SECTION { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _EXCEPTION_POINTERS { }

internal enum __enative_startup_state { }

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these static fields at one address, so native code can
	/// hold a pointer to it across garbage collections.
	/// </summary>
	[FixedAddressValueType]
	internal static int appDomainCount;

	[FixedAddressValueType]
	internal static bool initializedPerProcess;

	[FixedAddressValueType]
	internal static bool initializedNative;

	[FixedAddressValueType]
	internal static bool ranNativeStartup;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_m;

	/// <summary>
	/// Points into a table of function pointers that take nothing and return nothing;
	/// __exit_list_size_m is kept separately as a 64-bit count.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_m;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_m;

	[FixedAddressValueType]
	internal static uint __native_dllmain_reason;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason;

	/// <summary>
	/// __enative_startup_state has no named members, so this field only ever holds raw integer
	/// values.
	/// </summary>
	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// As on every declaration below, PreserveSig hands back the return value as it is, and
	/// SuppressUnmanagedCodeSecurity skips the runtime permission check on each call. ConstructLink
	/// takes and returns a CAssCLinkCS pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CAssCLinkCS* ConstructLink(CAssCLinkCS* __that);

	/// <summary>
	/// sbyte* arguments are raw byte-string pointers; if they point into managed memory, the caller
	/// must keep it fixed until the call returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OpenLink(CAssCLinkCS* __that, sbyte* db_path);

	/// <summary>
	/// Returns an int and puts error text into a native ATL.CString through a pointer, not into a
	/// managed string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int ConnectCore(CMailConnectCS* __that, sbyte* lpszHostName, int nPortNumber, sbyte* lpszUserId, sbyte* lpszPassWord, ATL.CString* pstrErr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int StartMailThreadCore(CMailConnectCS* __that, MailThreadData* pThreadData, uint* pdwMyID);

	/// <summary>
	/// bSMTPEnable and bSSLEnable are passed as plain ints, not bool.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int SendMailCore(CMailConnectCS* __that, CMailSetData* pMailSetData, sbyte* lpszMyAddress, sbyte* lpszSendAddress, sbyte* lpszSubject, sbyte* lpszText, sbyte* lpszTenpuPath, int bSMTPEnable, int bSSLEnable);

	/// <summary>
	/// MarshalAs U1 reads the result as one byte; default bool marshaling would read four.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool HasPerProcess();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool HasNative();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void InitializeDefaultDomain();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void UninitializeDefaultDomain();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void InitializeCore(LanguageSupport* __that);

	/// <summary>
	/// AllocateLock, GetLockObject and FreeLock pass a managed object reference into and out of
	/// native code.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void AllocateLock(object value);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern object GetLockObject();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeLock();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void AssignHandle(Interop.Native.Handle* self, Interop.Native.Handle* source);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ReleaseHandle(Interop.Native.Handle* self);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExitHandler();

	/// <summary>
	/// Takes a managed function pointer to a parameterless void method and returns an int.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int _atexit_m(delegate*<void> func);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void _app_exit_callback();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void _exit_callback();
}
