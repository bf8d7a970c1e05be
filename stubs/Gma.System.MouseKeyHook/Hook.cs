// Stand-in for the Gma.System.MouseKeyHook global mouse/keyboard hook library.
// No system-wide mouse hook exists here: this stand-in only sees mouse button
// releases inside this program (via an Application message filter), not clicks
// in other programs.
using System;
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents : IDisposable
    {
        event MouseEventHandler MouseUp;
    }

    public static class Hook
    {
        public static IKeyboardMouseEvents GlobalEvents() => new InProcessMouseEvents();
    }

    internal sealed class InProcessMouseEvents : IKeyboardMouseEvents, IMessageFilter
    {
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONUP = 0x0208;
        private bool _disposed;

        public event MouseEventHandler MouseUp;

        public InProcessMouseEvents() => Application.AddMessageFilter(this);

        public bool PreFilterMessage(ref Message m)
        {
            MouseButtons button;
            switch (m.Msg)
            {
                case WM_LBUTTONUP: button = MouseButtons.Left; break;
                case WM_RBUTTONUP: button = MouseButtons.Right; break;
                case WM_MBUTTONUP: button = MouseButtons.Middle; break;
                default: return false;
            }
            var pos = Control.MousePosition;
            MouseUp?.Invoke(this, new MouseEventArgs(button, 1, pos.X, pos.Y, 0));
            return false; // never swallow the message
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Application.RemoveMessageFilter(this);
        }
    }
}
