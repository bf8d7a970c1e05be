/*
 * Keeps at most one global mouse hook for the process and passes each mouse-up position to
 * registered callbacks. Add and Remove share a lock and the IsAdd flag, so repeated calls do
 * nothing and Remove before Add is a no-op.
 */
using Gma.System.MouseKeyHook;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.MainForm
{

    class MouseHookManager
    {
        #region Add/Remove

        private static IKeyboardMouseEvents GlobalHook { get; set; }

        private static bool IsAdd { get; set; }

        private static readonly Object Obj = new Object();

        internal static void Add()
        {
            lock (Obj)
            {
                if (IsAdd == false)
                {
                    GlobalHook = Hook.GlobalEvents();
                    GlobalHook.MouseUp += OnMouseUp;
                    IsAdd = true;
                }
            }
        }

        internal static void Remove()
        {
            lock (Obj)
            {
                if (IsAdd == true)
                {
                    GlobalHook.MouseUp -= OnMouseUp;
                    // The hook is disposed after unsubscribing, and a later Add creates a new one.
                    GlobalHook.Dispose();
                    IsAdd = false;
                }
            }
        }

        private static void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (Holder?.Handlers == null || Holder.Handlers.Count == 0)
            {
                return;
            }

            var ls = Holder.Handlers;
            // Callbacks are tried from the end of the list back to the start, and the first one
            // that returns true stops the rest.
            for (int i = ls.Count - 1; i >= 0; i--)
            {
                if (ls[i](e.X, e.Y))
                {
                    break;
                }
            }
        }

        #endregion

        internal static MouseCallbackHolder Callbacks => Holder;

        static MouseCallbackHolder Holder { get; } = new MouseCallbackHolder();
    }

    /// <summary>
    /// Handlers starts as null, and OnMouseUp ignores clicks until a caller assigns a non-empty
    /// list.
    /// </summary>
    class MouseCallbackHolder
    {
        /// <summary>
        /// 鼠标按键松开
        /// </summary>
        public List<Func<int, int, bool>> Handlers { get; set; }
    }
}
