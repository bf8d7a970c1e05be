namespace PelraVex.Model
{
    /// <summary>
    /// A licence check: C the machine code, B whether the trial is being checked.
    /// </summary>
    internal class LicenseRequest
    {
        public string C { get; set; }

        public bool B { get; set; }
    }

    /// <summary>
    /// A licence download: A the machine code, B the first stored string.
    /// </summary>
    internal class LicenseRequest2
    {
        public string A { get; set; }

        public string B { get; set; }
    }

    /// <summary>
    /// The payload of a licence check: A the local ticks, B and C from the request, E the program
    /// version, F the first stored string, G to O the machine information.
    /// </summary>
    internal class LicenseRequestData
    {
        public long A { get; set; }

        public bool B { get; set; }

        public string C { get; set; }

        public string E { get; set; }

        public string F { get; set; }

        public string G { get; set; }

        public string H { get; set; }

        public string I { get; set; }

        public string J { get; set; }

        public string K { get; set; }

        public string L { get; set; }

        public string M { get; set; }

        public string N { get; set; }

        public string O { get; set; }
    }

    /// <summary>
    /// The payload of an activation: A the machine code, B the activation code, C the program
    /// version, D the entry the server handed back.
    /// </summary>
    internal class ActivationRequestData
    {
        public string A { get; set; }

        public string B { get; set; }

        public string C { get; set; }

        public string D { get; set; }
    }
}
