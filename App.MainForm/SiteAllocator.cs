/*
 * Picks an unused IIS site name and port by reading every site and binding through ServerManager.
 * Names are built from the prefix and a counter starting at 1, and ports are searched upward from
 * 10001, each until no existing site or binding already has it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.Administration;
using PelraVex.Common;
using DwrUtility;


namespace App.MainForm
{
    class SiteAllocator
    {
        /// <summary>
        /// Returns true with name and port set and msg null, or false with msg holding the exception
        /// text.
        /// </summary>
        internal static bool TryAllocateSite(string prefix, out string name, out int port, out string msg)
        {
            name = null;
            port = 0;
            msg = null;

            try
            {
                using var sm = new ServerManager();
                List<int> ports = new List<int>();
                List<string> names = new List<string>();

                SiteCollection sites = sm.Sites;
                if (sites != null)
                {
                    if (sites.Count > 0)
                    {
                        names.AddRange(sites.Select(p => p.Name));

                        foreach (var site in sites)
                        {
                            // Sites without bindings and bindings without an endpoint add no port.
                            if (site.Bindings != null)
                            {
                                foreach (var binding in site.Bindings)
                                {
                                    if (binding.EndPoint != null)
                                    {
                                        ports.Add(binding.EndPoint.Port);
                                    }
                                }
                            }
                        }
                    }
                }

                string newName;
                int count = 0;
                do
                {
                    count++;
                    // Example: if the names made with counts 1 and 2 already exist, count 3 gives
                    // the returned name.
                    newName = string.Format(AppStrings.Gh, prefix, count);
                } while (names.Exists(p => p.IsEquals(newName)));

                int newPort = 10001;
                // Example: with bindings on 10001 and 10002, the loop stops at 10003; ports below
                // 10001 never matter.
                while (ports.Exists(p => p == newPort))
                {
                    newPort++;
                }

                // The outs are set only here, so a failure leaves name null and port 0.
                name = newName;
                port = newPort;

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
