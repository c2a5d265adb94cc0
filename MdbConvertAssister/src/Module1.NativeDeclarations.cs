using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using b;
using MdbConvertAssister;

// ネイティブ層が使う ATL・MFC・Win32 と C++ ランタイムの型、および Module1 のネイティブ側の変数と関数。
// 実体はネイティブ側にあり、型は不透明な型として、関数は Module1.Native.cs と同じ形で宣言する

namespace ATL
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct aa { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct ah { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct ai { }

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct IAtlStringMgr { }
}

namespace b
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct aj { }

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct bf { }

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport { }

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
	[FixedAddressValueType]
	internal static int jo;

	[FixedAddressValueType]
	internal static bool jk;

	[FixedAddressValueType]
	internal static bool jn;

	[FixedAddressValueType]
	internal static bool jr;

	[FixedAddressValueType]
	internal static ulong ka;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* kb;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* kc;

	[FixedAddressValueType]
	internal static uint __native_dllmain_reason;

	[FixedAddressValueType]
	internal static uint __native_vcclrit_reason;

	[FixedAddressValueType]
	internal static __enative_startup_state __native_startup_state;

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CAssCLinkCS* kt(CAssCLinkCS* __that);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void kv(CAssCLinkCS* __that, sbyte* db_path);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int na(CMailConnectCS* __that, sbyte* lpszHostName, int nPortNumber, sbyte* lpszUserId, sbyte* lpszPassWord, ATL.aa* pstrErr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int nb(CMailConnectCS* __that, MailThreadData* pThreadData, uint* pdwMyID);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int nc(CMailConnectCS* __that, CMailSetData* pMailSetData, sbyte* lpszMyAddress, sbyte* lpszSendAddress, sbyte* lpszSubject, sbyte* lpszText, sbyte* lpszTenpuPath, int bSMTPEnable, int bSSLEnable);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool ns();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern bool nt();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void nv();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void om();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void oj(LanguageSupport* __that);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void pa(object value);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern object pb();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void pc();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void pc(Interop.Native.Handle* t, Interop.Native.Handle* @as);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void pd(Interop.Native.Handle* t);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void km();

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
