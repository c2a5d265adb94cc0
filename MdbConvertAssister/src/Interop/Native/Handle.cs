namespace Interop.Native
{
    /// <summary>
    /// The struct declares no fields but is fixed at 4 bytes, so pointers to it step over 4-byte
    /// slots.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal struct Handle
    {
        /// <summary>
        /// Passes both pointers straight to Module1.AssignHandle; there is no null check here.
        /// </summary>
        public static unsafe void AssignFrom(Handle* self, Handle* source)
        {
            Module1.AssignHandle(self, source);
        }

        /// <summary>
        /// Forwards to Module1.ReleaseHandle.
        /// </summary>
        public static unsafe void Release(Handle* self)
        {
            Module1.ReleaseHandle(self);
        }
    }
}
