using PelraVex.Handle;
using System.ComponentModel;

namespace App.MainForm
{
    static class DoWorkExtensions
    {
        /// <summary>
        /// Decodes the string form of e.Argument. A null Argument throws.
        /// </summary>
        internal static string ToStirng(this DoWorkEventArgs e)
        {
            string str = new ArgumentDecoder().A(e.Argument.ToString());
            return str;
        }
    }
}
