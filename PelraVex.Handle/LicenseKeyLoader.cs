using System;
using System.Collections.Generic;
using DwrUtility;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 授权信息加载
    /// </summary>
    internal class LicenseKeyLoader
    {
        internal static void LoadLicenseKey(string[] a)
        {
            if (a == null)
            {
                return;
            }
            if (a.Length < 15)
            {
                return;
            }
            try
            {
                var b = new List<string>
                {
                    a[CodeConstants.I].ToMd5().Substring(CodeConstants.T, CodeConstants.I),
                    a[CodeConstants.U].ToMd5().Substring(CodeConstants.R, CodeConstants.I),
                    a[CodeConstants.P].ToMd5().Substring(CodeConstants.P, CodeConstants.I),
                    a[CodeConstants.E + CodeConstants.T].Substring(CodeConstants.E, CodeConstants.I),
                    a[CodeConstants.R].Substring(CodeConstants.O, CodeConstants.I),
                    a[CodeConstants.Y].Substring(CodeConstants.U, CodeConstants.I),
                    a[CodeConstants.E + CodeConstants.Q].Substring(CodeConstants.P, CodeConstants.I),
                    a[CodeConstants.W].Substring(CodeConstants.O, CodeConstants.I)
                };
                var c = string.Join("", b);
                var d = a[CodeConstants.R + CodeConstants.W].DecryptDes(c);
                GlobalState.LeftWidth = d.ToInt();
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
