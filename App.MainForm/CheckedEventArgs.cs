/*
 * Event data that carries a single checked or unchecked flag.
 */
using System;

namespace App.MainForm
{
    class CheckedEventArgs : EventArgs
    {
        public bool CheckedState { get; set; }
    }
}
