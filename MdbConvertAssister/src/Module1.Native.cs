/*
 * Connects native objects to managed code. Native wrapper structs keep a pointer or a GCHandle in
 * their first 8 bytes, and the static helpers here read that slot to reach the inner native object
 * or managed target they forward calls to. The mail helpers read server replies from a
 * NetworkStream until a line or multi-line terminator arrives, send ASCII commands, and encode
 * text and files as Japanese encodings and Base64. The rest handles module start-up and shutdown:
 * Initialize counts app domains and keeps a per-stage failure message in a GC root, and
 * DomainUnload and Cleanup undo that count. A reference-counted lock guards the two exit lists,
 * each created empty with room for 32 entries by _initatexit_m and _initatexit_app_domain. The
 * lock must exist, through AddLockReference or InitializeLock, before EnterLock or ExitLock do
 * anything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using CrtImplementationDetails;
using BeWeb;
using MdbConvertAssister;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps each of these statics at one fixed address, so native code can
	/// hold a pointer to it. The Reset methods below set the four progress states to zero and
	/// progressFlag to false.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State firstProgressState;

	[FixedAddressValueType]
	internal static bool progressFlag;

	[FixedAddressValueType]
	internal static Progress.State secondProgressState;

	[FixedAddressValueType]
	internal static Progress.State thirdProgressState;

	/// <summary>
	/// Acts as a once-only latch: DomainUnload swaps it to 1 with Interlocked.Exchange, and only
	/// the caller that saw 0 goes on.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitialized;

	/// <summary>
	/// DomainUnload does nothing while this is 0, and ResetInitialized puts it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int initialized;

	[FixedAddressValueType]
	internal static Progress.State fourthProgressState;

	/// <summary>
	/// Capacity of the app-domain exit list in entries. _initatexit_app_domain sets it to 32, which
	/// matches its 256-byte block of 8-byte slots.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start and end of the app-domain exit list, stored in the encoded form returned by
	/// _encode_pointer. Begin equal to end means the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Number of AddLockReference calls not yet matched by RemoveLockReference. The lock is freed
	/// when this falls back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockReferenceCount;

	/// <summary>
	/// Raw IntPtr form of the GCHandle to the lock object, or null when no handle is held.
	/// GetLockHandle turns it back into a GCHandle.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Each native import uses the Cdecl convention with SetLastError, so Marshal.GetLastWin32Error
	/// reports the native error after the call. SuppressUnmanagedCodeSecurity skips the per-call
	/// unmanaged-code permission check. U1 marshals the bool return as one byte, and any nonzero
	/// byte reads as true.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__BuildAppDomain_app_domain@@YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool IsStringEmpty(ATL.CSimpleStringT* rhs);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?operator_@CString@@QAEPADH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* GetStringBuffer(ATL.CSimpleStringT* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetLength@CString@@QBEHXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetStringLength(ATL.CSimpleStringT* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Mid@CString@@QBE?AV1@HH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* ConstructString(ATL.CString* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Left@CString@@QBE?AV1@H@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* ConstructString(ATL.CString* returnValue, ATL.CString* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Format@CString@@QAAXPBDZZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* ConstructString(ATL.CString* returnValue, sbyte* lpszFormat);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?ReleaseBuffer@CString@@QAEXH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyString(ATL.CString* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Right@CString@@QBE?AV1@H@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* AssignString(ATL.CString* returnValue, ATL.CString* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Format@CString@@QAAXPADZZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* AssignString(ATL.CString* returnValue, sbyte* lpszFormat);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Format@CString@@QAAXPB_WZZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* AssignString(ATL.CString* returnValue, ushort* lpszFormat);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetBuffer@CString@@QAEPADH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* SubString(ATL.CString* returnValue, ATL.CString* __that, int nMinBufferLength, int count);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetString@CStringT@ATL@@QBEPBDXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CStringT* ConstructNativeString(ATL.CStringT* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?PrepareWrite2@CStringT@ATL@@QAEXH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyNativeString(ATL.CStringT* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Nuke@CStringT@ATL@@SAXPAD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CStringT* AssignNativeString(ATL.CStringT* __that, ATL.CStringT* pStringData);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0CString@@QAE@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CSimpleStringT* ConstructSimpleString(ATL.CSimpleStringT* returnValue, ATL.IAtlStringMgr* pStringMgr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??4CString@@QAEAAV0@ABV0@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroySimpleString(ATL.CSimpleStringT* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0CString@@QAE@PBDABVCStringT@DE@ATL@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetTextLength(sbyte* text);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0CString@@QAE@PBDHABVCStringT@DE@ATL@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ConcatenateText(ATL.CSimpleStringT* returnValue, sbyte* lpsz, int nLength, sbyte* pchTrue, int ipch);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??0CString@@QAE@ABV0@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* ConstructString(ATL.CString* returnValue, ATL.IAtlStringMgr* pStringMgr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetStringManager@CString@@CAPAVIAtlStringMgr@ATL@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.IAtlStringMgr* GetStringManager(ATL.CString* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Tokenize_s@CString@@QABE?AV1@PBDHABH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* ConstructStringFromChars(ATL.CString* returnValue, sbyte* lpszTokens, int nStart);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LocalFree", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* LocalFree(void* hMem);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1COleDispatchDriver@@UAE@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyDispatchDriver(COleDispatchDriver* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Read@CArchive@@QAEIPAXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint ReadArchive(CArchive* __that, void* lpBuf, uint nMax);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Write@CArchive@@QAEXPBXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void WriteArchive(CArchive* __that, void* lpBuf, uint nMax);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Seek@CArchive@@QAEKJI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ulong GetArchiveLength(CArchive* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Seek@CArchive@@QAEKJI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SetArchiveLength(CArchive* __that, ulong lFileSize);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__CxxQueryExceptionSize@@YAHXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__CxxDetectRethrow@@YAHPAVEHExceptionRecord@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxDetectRethrow(void* pExcept);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxThrowInvalidArgException@@YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowInvalidArgException();

	/// <summary>
	/// wcscpy_s and memcpy_s take the destination capacity as their second argument and return an
	/// error code rather than writing past it. For wcscpy_s that capacity counts wide characters;
	/// CopyMemoryChecked maps the memcpy_s codes to exception calls.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscpy_s", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int wcscpy_s(ushort* _S1, ulong _S1max, ushort* _S2);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "DeleteCriticalSection", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* criticalSection);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "atof", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern double atof(sbyte* _String);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxThrowOleException@@YAXH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowOleException(int sc);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcpy_s", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int memcpy_s(void* _S1, ulong _S1max, void* _S2, ulong _N);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxGetModuleState@@YGPAVAFX_MODULE_STATE@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern AFX_MODULE_STATE* AfxGetModuleState();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CUIntArray@@UAE@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CUIntArray* ConstructUIntArray(CUIntArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Copy@CUIntArray@@QAEXABV1@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void CopyUIntArray(CUIntArray* __that, CUIntArray* src);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?FreeExtra@CUIntArray@@QAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyUIntArray(CUIntArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??1CStringArray@@UAE@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CStringArray* ConstructStringArray(CStringArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SetSize@CStringArray@@UAEXJJ@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SetStringArraySize(CStringArray* __that, long nNewSize, long nGrowBy);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Copy@CStringArray@@QAEXABV1@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void CopyStringArray(CStringArray* __that, CStringArray* src);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?FreeExtra@CStringArray@@QAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyStringArray(CStringArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void __CxxUnregisterExceptionObject(void* _PExceptionObject, int _FreeTempData);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??3@YAXPAX@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* ptr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?TokenizeRE@CString@@QAEHPBD0@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OutputMessage(sbyte* ptszData, sbyte* ptszReg);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?CheckLoginId@CString@@QAEHPAD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void OutputText(sbyte* text);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__CxxExceptionFilter@@YAHPAXPAU_EXCEPTION_POINTERS@@HP6AX0@Z1@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxExceptionFilter(void* ppExPtrs, void* exceptionPointers, int flags, void* copyFunction);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__CxxCallUnwindVecDtor@@YAXP6AXPAX@Z1IHH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyObject(void* pointer);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?DeleteFile@CAstDataKeyIO@@UAEHK@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int DeleteKeyData(CAstDataKeyIO* __that, uint position);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?LoadFile@CAstDataKeyIO@@UAE?AVCString@@K@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* LoadKeyData(CAstDataKeyIO* __that, ATL.CString* returnValue, uint position);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?ReportError@CException@@UAEHIPAD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DeleteException(CException* __that);

	/// <summary>
	/// Takes a null-terminated ANSI path and returns its attribute bits, or INVALID_FILE_ATTRIBUTES
	/// (all bits set) when the path cannot be queried.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetFileAttributesA", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetFileAttributesA(sbyte* lpFileName);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyAccessor(CDb2Accessor* __that);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* GetAccessorText(CDb2Accessor* __that, ATL.CString* __return);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxThrowMemoryException@@YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowMemoryException();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxMessageBox@@YGHPBDII@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int AfxMessageBox(sbyte* lpszText, uint nType, uint nIDHelp);

	/// <summary>
	/// Parses the leading digits after optional whitespace and sign, so "12abc" gives 12 and "abc"
	/// gives 0.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "atoi", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int atoi(sbyte* _String);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxRegisterExceptionObject(void* ppExcept, void* pWud);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxThrowArchiveException@@YAXHPBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void AfxThrowArchiveException(int cause, sbyte* lpszArchiveName);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxGetStringManager@@YGPAVIAtlStringMgr@ATL@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.IAtlStringMgr* AfxGetStringManager();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??2CObject@@SAPAXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* AllocateObject(ulong nSize);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?OnFinalRelease@CCmdTarget@@UAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ConstructCmdTarget(CCmdTarget* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?DestroyData@CCmdTarget@@UAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyCmdTarget(CCmdTarget* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??2CObject@@SAPAXI@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* @new(ulong nSize);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Mid@CString@@QBE?AV1@H@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int FindInString(ATL.CString* __that, sbyte* lpszSub, int nLen);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?DecodeBase32String@CString@@AAEIPAD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* FindSearchEX_ER(ATL.CString* returnValue, ATL.CString* __that, sbyte separator, int start, int* position);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLocalTime", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void GetLocalTime(_SYSTEMTIME* lpSystemTime);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AutoKakudo@@YAXNAAVCString@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double AutoKakudo(double angle);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SBspIDToCString@@YA?AVCString@@PBUSBspID@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* SBspIDToCString(ATL.CString* returnValue, SBspID* Id);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Matching@CString@@QBEHPBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CompareText(ATL.CString* __that, sbyte* pwszString);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SetSize@?$CTypedPtrArrayBase@VCPtrArray@@@@QAEXHH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CPtrArray* ConstructPtrArray(CPtrArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Copy@CPtrArray@@QAEXABV1@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyPtrArray(CPtrArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?WriteString@CArchive@@QAEXPBD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void WriteArchiveString(CArchive* __that, ATL.CString* lpsz, long length);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Copy@CObArray@@QAEXABV1@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CObArray* ConstructObArray(CObArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?SetSize@CObArray@@UAEXJJ@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyObArray(CObArray* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Create@CPlex@@SGPAU1@AAPAU1@II@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CPlex* CreatePlex(CPlex** pHead, ulong nMax, ulong cbElement);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?FreeDataChain@CPlex@@QAEXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreePlexChain(CPlex* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxVariantInit@@YGXPAUtagVARIANT@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void AfxVariantInit(tagVARIANT* pVar);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?CreateDirectory@@YAHPAD@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint CreateFolder(sbyte* p);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?Delete@CString@@QAEHHH@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* AppendString(ATL.CString* returnValue, sbyte* pAddStr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??6?AVCString@@QBE?BVSBspVersion@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* GetMailVersionText(CMailSetData* __that, ATL.CString* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??6?AVCString@@QBE?BVSBspID@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* GetMailIdText(CMailSetData* __that, ATL.CString* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??6?AVCString@@QBE?BVSBspPID@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* GetMailPidText(CMailSetData* __that, ATL.CString* returnValue);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "??B?$CTypedPtrArray@VCObArray@@VCMailData@@@@QBEPAVCObArray@@XZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetMailCount(CMailSetData* __that);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?GetValue@CObjArray@@UAEXJAAPAX@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SetStringArrayAt(CStringArray* __that, long nIndex, ATL.CString* newElement);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_mkdir", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int _mkdir(sbyte* _Path);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ATL.CString* CloneString(ATL.CString* __that);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int InputKeyAction(CAssistView* __that, uint nChar, uint* keyData, CStringArray* aCharMarks, CStringArray* aKeyWord);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int _Code);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	/// <summary>
	/// Blocks the calling thread for the given number of milliseconds; 0 only gives up the rest of
	/// the time slice.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "Sleep", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint dwMilliseconds);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_CallSettingFrame@@YAXP6AXXZK@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string message, System.Exception innerException);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_CallSettingFrame@@YAXP6AXXZK@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string message);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?_CallSettingFrame@@YAXP6AXXZK@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void TerminateOnError();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__InternalCxxFrameHandler@@YA?AW4__vcxxexceptionaction@@PBUFuncInfo@@UcatchableexceptionsrvDirect@@PAX4H4PAVRuntimeException_@__non_rtti_object@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AddUnhandledExceptionFilter@@YGXP6GHPAU_EXCEPTION_POINTERS@@@Z@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void RegisterModuleUninitializer(System.EventHandler handler);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?__FrameUnwindFilter@@YAHPAU_EXCEPTION_POINTERS@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?terminate@@YAXXZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	/// <summary>
	/// _encode_pointer and _decode_pointer are inverses. The exit-list starts are stored encoded,
	/// so they have to be decoded before use as addresses.
	/// </summary>
	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encode_pointer(void* ptr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _decode_pointer(void* ptr);

	[DllImport("None", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// The body is empty, so calling this placement-form delete frees nothing and the memory stays
	/// with the caller.
	/// </summary>
	internal unsafe static void delete(void* pointer, void* place)
	{
	}

	/// <summary>
	/// Copies through memcpy_s, which checks the destination capacity, then passes any error code
	/// it returns to the native throw helpers.
	/// </summary>
	internal unsafe static void CopyMemoryChecked(void* _S1, ulong _S1max, void* _S2, ulong _N)
	{
		// Codes 0 and 80 fall through with no call, and 12 goes to AfxThrowMemoryException. 22 and
		// 34 are the codes memcpy_s returns for invalid arguments and a too-small destination, and
		// they go to AfxThrowInvalidArgException first.
		switch (memcpy_s(_S1, _S1max, _S2, _N))
		{
		default:
		{
			AfxThrowInvalidArgException();
			AfxThrowInvalidArgException();
			AfxThrowMemoryException();
			break;
		}
		case 0:
		case 80:
			break;
		case 12:
		{
			AfxThrowMemoryException();
			break;
		}
		case 22:
		case 34:
		{
			AfxThrowInvalidArgException();
			AfxThrowMemoryException();
			break;
		}
		}
	}

	internal unsafe static void RegisterExitHandler()
	{
		// Adds ExitHandler to the module's managed atexit list through _atexit_m, so it runs when
		// that list is processed.
		_atexit_m(&ExitHandler);
	}

	internal unsafe static void DisposeLink(CAssCLinkCS* self)
	{
		// The native link object's first 8 bytes hold the IntPtr of a GCHandle. Freeing it lets
		// the managed target be collected once nothing else refers to it, and zeroing the slot
		// leaves no released handle value behind.
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}

	internal unsafe static void ResetLinkTable(CAssCLinkCS* self)
	{
		// Reads the same handle slot without freeing it and calls TableReset on its target. The
		// target must be an accessBrein2, or the cast throws InvalidCastException. If DisposeLink
		// has already zeroed the slot, converting 0 to a GCHandle throws
		// InvalidOperationException.
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		((accessBrein2)handle.Target).TableReset();
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeRootHandle(RootHandle* self)
	{
		// Same free-and-zero pattern as DisposeLink, applied to a RootHandle.
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}

	internal unsafe static CAssCLinkCSRap* ConstructLinkWrapper(CAssCLinkCSRap* self)
	{
		// Allocates 8 bytes, room for the one handle slot, with the native allocator.
		// ConstructLink runs on that memory, and the resulting pointer goes into the wrapper's own
		// first 8 bytes.
		CAssCLinkCS* link = (CAssCLinkCS*)@new(8u);
		bool constructed = false;
		CAssCLinkCS* result;
		try
		{
			if (link != null)
			{
				result = ConstructLink(link);
			}
			else
			{
				// When the allocation comes back null, the wrapper stores 0, and
				// DisposeLinkWrapper later skips it.
				result = null;
			}
			// constructed becomes true only after ConstructLink returns. If ConstructLink throws,
			// the finally block deletes the allocation and the exception still reaches the caller.
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(link);
			}
		}
		*(long*)self = (long)result;
		return self;
	}

	internal unsafe static void DisposeLinkWrapper(CAssCLinkCSRap* self)
	{
		// Reverses ConstructLinkWrapper. The inner handle is freed before the memory is deleted,
		// because DisposeLink reads the handle out of that same memory.
		CAssCLinkCS* link = (CAssCLinkCS*)(*(long*)self);
		if (link != null)
		{
			DisposeLink(link);
			delete(link);
		}
	}

	internal unsafe static void OpenLinkWrapper(CAssCLinkCSRap* self, sbyte* db_path)
	{
		// Forwards to OpenLink with the inner pointer read from the wrapper's slot; db_path is
		// passed on unchanged as a native char pointer.
		OpenLink((CAssCLinkCS*)(*(long*)self), db_path);
	}

	internal unsafe static void ResetLinkWrapperTable(CAssCLinkCSRap* self)
	{
		// Forwards to ResetLinkTable with the inner pointer, so the link's handle must not have
		// been freed yet.
		ResetLinkTable((CAssCLinkCS*)(*(long*)self));
	}

	internal unsafe static CCliSQLiteSupport2013* ConstructSqliteSupport(CCliSQLiteSupport2013* self)
	{
		// Treats the start of the object as a string object and constructs it in place.
		// DestroySqliteSupport is the matching teardown on the same address.
		ConstructString((ATL.CString*)self);
		return self;
	}

	internal unsafe static void DestroySqliteSupport(CCliSQLiteSupport2013* self)
	{
		DestroyString((ATL.CString*)self);
	}

	internal unsafe static CMailConnectCLI* ConstructMailConnect(CMailConnectCLI* self)
	{
		// Same allocate, construct and store pattern as ConstructLinkWrapper, but with a 1-byte
		// allocation. InitializeMailConnectCore returns its argument unchanged, so result is the
		// allocation itself, or null if allocation failed.
		CMailConnectCS* connection = (CMailConnectCS*)@new(1u);
		bool constructed = false;
		CMailConnectCS* result;
		try
		{
			if (connection != null)
			{
				result = InitializeMailConnectCore(connection);
			}
			else
			{
				result = null;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(connection);
			}
		}
		*(long*)self = (long)result;
		return self;
	}

	internal unsafe static void DisposeMailConnect(CMailConnectCLI* self)
	{
		// DestroyMailConnectCore has an empty body, so disposal comes down to deleting the 1-byte
		// allocation when the slot is nonzero.
		CMailConnectCS* connection = (CMailConnectCS*)(*(long*)self);
		if (connection != null)
		{
			DestroyMailConnectCore(connection);
			delete(connection);
		}
	}

	internal unsafe static int Connect(CMailConnectCLI* self, sbyte* lpszHostName, int nPortNumber, sbyte* lpszUserId, sbyte* lpszPassWord, ATL.CString* pstrErr)
	{
		// Connect, StartMailThread and SendMail each read the inner pointer from the wrapper slot,
		// forward every argument unchanged and return the core method's int result.
		return ConnectCore((CMailConnectCS*)(*(long*)self), lpszHostName, nPortNumber, lpszUserId, lpszPassWord, pstrErr);
	}

	internal unsafe static int StartMailThread(CMailConnectCLI* self, MailThreadData* pThreadData, uint* pdwMyID)
	{
		return StartMailThreadCore((CMailConnectCS*)(*(long*)self), pThreadData, pdwMyID);
	}

	internal unsafe static int SendMail(CMailConnectCLI* self, CMailSetData* pMailSetData, sbyte* lpszMyAddress, sbyte* lpszSendAddress, sbyte* lpszSubject, sbyte* lpszText, sbyte* lpszTenpuPath, int bSMTPEnable, int bSSLEnable)
	{
		return SendMailCore((CMailConnectCS*)(*(long*)self), pMailSetData, lpszMyAddress, lpszSendAddress, lpszSubject, lpszText, lpszTenpuPath, bSMTPEnable, bSSLEnable);
	}

	internal unsafe static CMailConnectCS* InitializeMailConnectCore(CMailConnectCS* self)
	{
		// Returns its argument unchanged, since the 1-byte object has no state to set up.
		return self;
	}

	/// <summary>
	/// The body is empty; the only thing to release is the allocation, which DisposeMailConnect
	/// deletes.
	/// </summary>
	internal unsafe static void DestroyMailConnectCore(CMailConnectCS* self)
	{
	}

	/// <summary>
	/// Reads one server reply into a string, optionally waiting for a multi-line terminator, and
	/// throws ApplicationException if the reply starts with "-ERR". The self pointer is not used.
	/// </summary>
	internal unsafe static string ReadResponse(CMailConnectCS* self, NetworkStream stream, [MarshalAs(UnmanagedType.U1)] bool multiLines, int bufferSize, Encoding enc)
	{
		string result = "";
		// bufferSize caps what each Read may return. With 0, the first Read returns 0, the loop
		// exits at once and the result is "".
		byte[] buffer = new byte[bufferSize];
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			bool dataAvailable;
			bool lineIncomplete;
			bool multiLineIncomplete;
			do
			{
				int readCount = stream.Read(buffer, 0, buffer.Length);
				if (readCount == 0)
				{
					// A zero-byte read means the peer closed the connection. The loop stops, and
					// the text received so far is still checked for "-ERR" and returned.
					break;
				}
				memoryStream.Write(buffer, 0, readCount);
				// The whole accumulated byte array is decoded again on every pass. A multi-byte
				// character split across two reads therefore decodes correctly once both halves
				// have arrived.
				result = enc.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
				dataAvailable = stream.DataAvailable;
				// An error reply, or any reply in single-line mode, is complete once it ends with
				// CRLF. A non-error multi-line reply needs the CRLF, dot, CRLF terminator.
				// Example: in multi-line mode "+OK 2 messages\r\n" is incomplete, so Read is
				// called again and blocks until more bytes arrive or the peer closes.
				lineIncomplete = (!multiLines || result.StartsWith("-ERR")) && !result.EndsWith("\r\n");
				multiLineIncomplete = multiLines && !result.StartsWith("-ERR") && !result.EndsWith("\r\n.\r\n");
			}
			while (dataAvailable || lineIncomplete || multiLineIncomplete);
			memoryStream.Close();
			if (result.StartsWith("-ERR"))
			{
				throw new ApplicationException("Received Error");
			}
		}
		catch (Exception)
		{
			// Rethrows with the original stack, so socket IOExceptions and the "-ERR"
			// ApplicationException reach the caller unchanged.
			throw;
		}
		return result;
	}

	internal unsafe static string ReadReply(CMailConnectCS* self, NetworkStream stream)
	{
		// A single-line variant of ReadResponse. It uses a fixed 256-byte buffer and decodes with
		// the encoding for code page 50220. It reads until the text ends with CRLF and no data is
		// waiting, then throws ApplicationException on a "-ERR" reply.
		Encoding encoding = Encoding.GetEncoding(50220);
		byte[] buffer = new byte[256];
		MemoryStream memoryStream = new MemoryStream();
		string text = "";
		bool dataAvailable;
		bool incomplete;
		do
		{
			int readCount = stream.Read(buffer, 0, buffer.Length);
			if (readCount == 0)
			{
				// If the connection closes before anything arrives, text stays "" and "" is
				// returned.
				break;
			}
			memoryStream.Write(buffer, 0, readCount);
			text = encoding.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
			dataAvailable = stream.DataAvailable;
			incomplete = !text.EndsWith("\r\n");
		}
		while (dataAvailable || incomplete);
		memoryStream.Close();
		if (text.StartsWith("-ERR"))
		{
			throw new ApplicationException("Received Error");
		}
		return text;
	}

	internal unsafe static void SendCommand(CMailConnectCS* self, NetworkStream stream, string msg)
	{
		// Encodes msg as ASCII, so any character outside 0 to 127 is sent as '?'. No line ending
		// is added, so msg must already carry CRLF where the protocol expects one.
		byte[] bytes = Encoding.ASCII.GetBytes(msg);
		stream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Writes datas to the file and returns 1, or returns 0 on any exception, such as a missing
	/// folder or denied access. FileMode.Create replaces any existing content.
	/// </summary>
	internal unsafe static int WriteDataFile(CMailConnectCS* self, sbyte* lpszFilePath, byte[] datas)
	{
		// The path is read as a null-terminated 8-bit string.
		string path = new string(lpszFilePath);
		FileStream fileStream = null;
		int result = 1;
		try
		{
			fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			new BinaryWriter(fileStream).Write(datas);
		}
		catch (Exception)
		{
			result = 0;
		}
		finally
		{
			// The finally closes the stream on both paths, which flushes the written bytes to the
			// file.
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
		return result;
	}

	internal unsafe static string ReadAscii(CMailConnectCS* self, Stream stream)
	{
		// Reads ASCII text in chunks until the stream ends or CMailConnectCS.IsReplyComplete
		// accepts the accumulated text, decoding the whole buffer on each pass.
		byte[] buffer = new byte[1025];
		string result = "";
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			int readCount;
			do
			{
				// Each read asks for at most 1024 bytes, one less than the buffer holds.
				readCount = stream.Read(buffer, 0, 1024);
				// When Read returns 0, this writes nothing, and the loop condition then ends the
				// loop.
				memoryStream.Write(buffer, 0, readCount);
				result = Encoding.ASCII.GetString(memoryStream.ToArray(), 0, (int)memoryStream.Length);
			}
			while (readCount > 0 && !CMailConnectCS.IsReplyComplete(result));
		}
		catch (Exception)
		{
			throw;
		}
		memoryStream.Close();
		return result;
	}

	/// <summary>
	/// Returns 1 for replies whose first character is '2' or '3' (the success and continue ranges
	/// of mail reply codes) and 0 otherwise. Example: "250 OK" and "354 Start" give 1, while "550
	/// No such user" and "" give 0.
	/// </summary>
	internal unsafe static int IsPositiveResponse(CMailConnectCS* self, string sResponse)
	{
		if (sResponse.StartsWith("2"))
		{
			return 1;
		}
		int result;
		if (!sResponse.StartsWith("3"))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	internal unsafe static string EncodeShiftJisBase64(CMailConnectCS* self, string sBuf)
	{
		// An empty string short-circuits to "", and a null sBuf throws NullReferenceException
		// here. Example: "AB" becomes Shift_JIS bytes 0x41 0x42, which Base64-encode to "QUI=".
		if (sBuf.Length <= 0)
		{
			return "";
		}
		byte[] bytes = Encoding.GetEncoding("shift_jis").GetBytes(sBuf);
		return Convert.ToBase64String(bytes, 0, bytes.Length);
	}

	internal unsafe static void WriteJis(CMailConnectCS* self, Stream stream, string sMsg)
	{
		// Writes the ISO-2022-JP bytes of sMsg straight to the stream with nothing appended;
		// callers supply any line endings.
		byte[] bytes = Encoding.GetEncoding("iso-2022-jp").GetBytes(sMsg);
		stream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Same as EncodeShiftJisBase64 but with ISO-2022-JP bytes, so the escape sequences around
	/// Japanese text are also Base64-encoded; "AB" again gives "QUI=".
	/// </summary>
	internal unsafe static string EncodeJisBase64(CMailConnectCS* self, string sBuf)
	{
		if (sBuf.Length <= 0)
		{
			return "";
		}
		return Convert.ToBase64String(Encoding.GetEncoding("iso-2022-jp").GetBytes(sBuf));
	}

	internal unsafe static string EncodeFileBase64(CMailConnectCS* self, string filename)
	{
		// An unreadable file and an empty file both yield "". ReadFileBytes returns null for the
		// first, and the Base64 of zero bytes is "".
		byte[] data = ReadFileBytes(self, filename);
		if (data == null)
		{
			return "";
		}
		return Convert.ToBase64String(data);
	}

	internal unsafe static byte[] ReadFileBytes(CMailConnectCS* self, string inpath)
	{
		byte[] data = null;
		FileStream input = null;
		try
		{
			// FileShare.None makes the open fail while any other handle has the file open. Every
			// failure, including a missing path, turns into a null result.
			input = new FileStream(inpath, FileMode.Open, FileAccess.Read, FileShare.None);
			// Length is cast to int, and the whole file is read in one ReadBytes call into a
			// single array.
			int count = (int)input.Length;
			data = new BinaryReader(input).ReadBytes(count);
		}
		catch (Exception)
		{
			// Returning from the catch still runs the finally, so a stream opened before the
			// failure is closed.
			return null;
		}
		finally
		{
			if (input != null)
			{
				input.Close();
			}
		}
		return data;
	}

	internal unsafe static void Logoff(CBeWebCS* self)
	{
		IntPtr handlePointer = default(IntPtr);
		// The native object's first 8 bytes hold a GCHandle to a ConnectClass. Logoff is called on
		// that target, and the handle stays allocated.
		handlePointer = (IntPtr)(*(long*)self);
		GCHandle handle = (GCHandle)handlePointer;
		((ConnectClass)handle.Target).Logoff();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSafeForManagedCode()
	{
		// uint.MaxValue marks a reason that was never recorded. Managed code may run when no
		// DllMain reason is recorded or when a vcclrit reason is. Otherwise it is refused only
		// while DllMain handles reason 1 or 0, process attach or detach.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Ignores cookie and returns 0 whatever is passed.
	/// </summary>
	internal unsafe static int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializationNeeded()
	{
		// Setup is needed if per-process setup has not run, or if native setup has not run and the
		// native startup state is still 0. ExitCallback restores that 0 after shutdown.
		return (HasPerProcess() && !initializedPerProcess) || (HasNative() && !initializedNative && __native_startup_state == 0);
	}

	internal static void ResetInitialized()
	{
		// Makes DomainUnload ignore unload events until initialized is set again.
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		// Re-arms the once-only latch that DomainUnload swaps to 1.
		uninitialized = 0;
	}

	internal static void ResetProgressFlag()
	{
		progressFlag = false;
	}

	internal static void ResetFirstProgressState()
	{
		firstProgressState = (Progress.State)0;
	}

	internal static void ResetThirdProgressState()
	{
		thirdProgressState = (Progress.State)0;
	}

	internal static void ResetFourthProgressState()
	{
		fourthProgressState = (Progress.State)0;
	}

	internal static void ResetSecondProgressState()
	{
		secondProgressState = (Progress.State)0;
	}

	internal unsafe static void InitializeDefaultAppDomain(LanguageSupport* self)
	{
		// The stage message is recorded before the call. If InitializeDefaultDomain throws,
		// Initialize's catch reads this message through GetGcRootTarget.
		SetGcRootTarget((GcRoot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(LanguageSupport* self)
	{
		// Same record-then-call pattern for the unload-event stage; DomainUnload is the handler
		// registered here.
		SetGcRootTarget((GcRoot*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	internal static void OnAppExit()
	{
		// Runs the app-domain exit callbacks. Cleanup reaches them through this method, while
		// DomainUnload calls _app_exit_callback directly.
		_app_exit_callback();
	}

	internal unsafe static int ExitCallback(void* cookie)
	{
		// Shutdown order: run the exit callback, then clear the per-process flag. Only if this
		// module ran native startup does it call _cexit and reset the startup state and flag.
		// initializedNative is cleared last in either case, and the result is always 0.
		_exit_callback();
		initializedPerProcess = false;
		if (ranNativeStartup)
		{
			_cexit();
			__native_startup_state = (__enative_startup_state)0;
			ranNativeStartup = false;
		}
		initializedNative = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		// Runs at most once per initialization: initialized must be nonzero, and only the first
		// caller to swap uninitialized from 0 to 1 goes on. Repeated or concurrent unload events
		// are ignored.
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			// The domain count drops before the exit callback runs, and only the caller that takes
			// it to 0 tears down the default domain. Example: with two domains loaded, the count
			// goes from 2 to 1 and the default domain stays up.
			bool lastDomain = Interlocked.Decrement(ref appDomainCount) == 0;
			_app_exit_callback();
			if (lastDomain)
			{
				UninitializeDefaultDomain();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(LanguageSupport* self, Exception innerException)
	{
		try
		{
			// Undoes the count taken by Initialize after a failed load, runs the exit callbacks,
			// and uninitializes the default domain when the count reaches 0.
			bool lastDomain = Interlocked.Decrement(ref appDomainCount) == 0;
			OnAppExit();
			if (lastDomain)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (Exception ex)
		{
			// A failure during cleanup is reported together with the load failure that triggered
			// the cleanup.
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Initialize(LanguageSupport* self)
	{
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Loads the module for one app domain. It sets the generic failure message, counts the
			// domain and runs InitializeCore. On failure it undoes the count and throws a
			// module-load exception carrying the last stage message set.
			SetGcRootTarget((GcRoot*)self, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			// The increment sits in the finally of an empty try inside a constrained region, where
			// a thread abort cannot cut in. So incremented is true exactly when the count was
			// raised, and Cleanup never decrements a count that was not taken.
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref appDomainCount);
				incremented = true;
			}
			InitializeCore(self);
			return;
		}
		catch (Exception ex)
		{
			if (incremented)
			{
				Cleanup(self, ex);
			}
			// GetGcRootTarget returns the message from the last SetGcRootTarget call before the
			// failure, so the exception names the stage that was running.
			ThrowModuleLoadException(GetGcRootTarget((GcRoot*)self), ex);
			return;
		}
		catch
		{
			if (incremented)
			{
				Cleanup(self, null);
			}
			ThrowModuleLoadException(GetGcRootTarget((GcRoot*)self), null);
			return;
		}
	}

	internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* self)
	{
		// A LanguageSupport is used only as a GcRoot. Its lifetime is that of the GC handle
		// allocated here and freed by DestroyLanguageSupport.
		ConstructGcRoot((GcRoot*)self);
		return self;
	}

	internal unsafe static void DestroyLanguageSupport(LanguageSupport* self)
	{
		FreeGcRoot((GcRoot*)self);
	}

	[DebuggerStepThrough]
	internal unsafe static GcRoot* ConstructGcRoot(GcRoot* self)
	{
		// Allocates a normal GCHandle with a null target and stores its IntPtr in the first 8
		// bytes; SetGcRootTarget fills in the target later.
		IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
		*(long*)self = (long)handlePointer;
		return self;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeGcRoot(GcRoot* self)
	{
		// Frees the handle and zeros the slot, so the root must not be read again until
		// ConstructGcRoot runs.
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		handle.Free();
		*(long*)self = 0L;
	}

	[DebuggerStepThrough]
	internal unsafe static GcRoot* SetGcRootTarget(GcRoot* self, string value)
	{
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		// Replaces the handle's target in place; the handle itself is unchanged, so the stored
		// slot needs no update.
		handle.Target = value;
		return self;
	}

	internal unsafe static string GetGcRootTarget(GcRoot* self)
	{
		GCHandle handle = (GCHandle)(IntPtr)(*(long*)self);
		// The shown callers store only strings. A null target gives null, and a non-string target
		// throws InvalidCastException.
		return (string)handle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetLockHandle()
	{
		// Returns the lock's GCHandle boxed as a ValueType, or null while lockHandle is null, so
		// callers can test for absence without a separate flag.
		if (lockHandle != null)
		{
			return GCHandle.FromIntPtr((IntPtr)lockHandle);
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockInitialized()
	{
		// GetLockObject supplies the object whose presence is tested.
		return GetLockObject() != null;
	}

	[DebuggerStepThrough]
	internal unsafe static void AddLockReference()
	{
		// The first reference creates the lock object, clears the stored handle value, allocates a
		// new lock, and resets the count to 0 so the increment makes it 1. Example: two calls
		// leave lockReferenceCount at 2, and FreeLock then runs only after two RemoveLockReference
		// calls.
		if (!IsLockInitialized())
		{
			object value = new object();
			lockHandle = null;
			AllocateLock(value);
			lockReferenceCount = 0;
		}
		lockReferenceCount++;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnterLock()
	{
		bool result = false;
		// Enters the monitor only if the lock exists and returns whether it did. A false result
		// means nothing was entered.
		if (IsLockInitialized())
		{
			Monitor.Enter(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ExitLock()
	{
		bool result = false;
		// Must follow a successful EnterLock on the same thread, since Monitor.Exit throws
		// SynchronizationLockException otherwise.
		if (IsLockInitialized())
		{
			Monitor.Exit(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLock()
	{
		// Adds a reference and reports whether a lock object now exists; both exit-list
		// initializers branch on this result.
		AddLockReference();
		return IsLockInitialized();
	}

	[DebuggerStepThrough]
	internal static void RemoveLockReference()
	{
		// Drops one reference and frees the lock when the count reaches 0; each call balances an
		// earlier AddLockReference.
		lockReferenceCount--;
		if (lockReferenceCount == 0)
		{
			FreeLock();
		}
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		// Creates the managed exit list: a 256-byte unmanaged block for 32 eight-byte function
		// pointers, stored encoded, with begin equal to end marking it empty. Returns 1 once the
		// list exists, or 0 if the lock could not be set up, in which case no block is allocated.
		int result = 0;
		if (InitializeLock())
		{
			// AllocHGlobal throws OutOfMemoryException rather than returning null when the block
			// cannot be obtained.
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_m = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32uL;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		// Same layout for the app-domain exit list, but this returns 1 even when the lock is
		// unavailable and no list was created.
		if (InitializeLock())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		// Uses the module that defines ThisModule, which is where the method tokens below are
		// resolved.
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		// The pointer's value is treated as a metadata token: it is narrowed to int, resolved to a
		// method in this module, and replaced by that method's native entry address. Only the low
		// 32 bits of the value take part in the lookup.
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
