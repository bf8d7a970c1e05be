/*
 * Adds an extension that turns a worker event's argument into text and decodes it with
 * ArgumentDecoder.
 */
using PelraVex.Handle;
using System.ComponentModel;

namespace App.MainForm
{
    static class DoWorkExtensions
    {
        internal static string ToArgumentString(this DoWorkEventArgs e)
        {
            return new ArgumentDecoder().Decode(e.Argument.ToString());
        }
    }
}
