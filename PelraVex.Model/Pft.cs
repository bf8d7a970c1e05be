namespace PelraVex.Model
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The lParam that NativeMethods.SendMessage passes by reference.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Pft
    {
    }
}
