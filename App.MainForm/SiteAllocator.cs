using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using Microsoft.Web.Administration;
using PelraVex.Model;
using PelraVex.Common;
using DwrUtility;


namespace App.MainForm
{
    class SiteAllocator
    {
        /// <summary>
        /// Returns true with nm and pot set and msg null, or false with msg holding the exception
        /// text.
        /// </summary>
        internal static bool TryAllocateSite(string pre, out string nm, out int pot, out string msg)
        {
            nm = null;
            pot = 0;
            msg = null;

            try
            {
            using Microsoft.Web.Administration.ServerManager sm = new ServerManager();
                List<int> li = new List<int>();
                List<String> lw = new List<string>();


            SiteCollection sc = sm.Sites;
            if (sc != null)
            {
                if (sc.Count > 0)
                {
                    var lx = sc.Select((p) => p.Name).ToList();
                    lw.AddRange(lx);

                    foreach (Microsoft.Web.Administration.Site a in sc)
                    {
                        if (a.Bindings != null)
                        {
                            foreach (Microsoft.Web.Administration.Binding b in a.Bindings)
                            {
                                if (b.EndPoint != null)
                                {
                                    li.Add(b.EndPoint.Port);
                                }

                            }
                        }


                    }

                }
            }


            string newPre;
            int count = 0;
            // The counter starts at 1 and rises until the formatted name matches no existing site.
            // If the names for 1 and 2 exist, 3 is used.
            do
            {
                count++;
                newPre = string.Format(AppStrings.Gh, pre, count);

            } while (lw.Exists((string p) => p.IsEquals(newPre)));

            // Picks the lowest port from 10001 not bound by any site. If 10001 and 10002 are
            // bound, 10003 is used. Only site bindings are checked.
            int newPort = 10001;
            while (li.Exists((int p) => p == newPort))
            {
                newPort++;
            }


            nm = newPre;
            pot = newPort;

            return true;
        }
            catch (Exception ev)
            {
                msg = ev.ToString();
                return false;
            }
        }
    }
}
