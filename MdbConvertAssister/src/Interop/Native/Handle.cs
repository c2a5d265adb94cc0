namespace Interop.Native
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal struct Handle
    {
        public static unsafe void AssignFrom(Handle* t, Handle* @as)
        {
            Module1.pc(t, @as);
        }

        public static unsafe void Release(Handle* t)
        {
            Module1.pd(t);
        }
    }
}
