/*
 * Groups a password string with a list of string entries.
 */
namespace PelraVex.Model
{
    using System.Collections.Generic;

    internal class Credentials
    {
        public string Password { get; set; }

        public List<string> Entries { get; set; }
    }
}
