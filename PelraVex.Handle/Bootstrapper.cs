using System;
using System.Threading.Tasks;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// Starts the start-up work: the machine information, the stored licence data, the licence
    /// checks and the registry sync. GlobalState.PendingTask stands for it.
    /// </summary>
    internal class Bootstrapper
    {
        /// <summary>
        /// The machine information that the licence check sends.
        /// </summary>
        internal static Task<(string A, string B, string C, string D, string E, string F, string G, string H, string I)> A { get; private set; }

        internal Bootstrapper()
        {
            A = Task.Run(() => (Environment.MachineName, Environment.UserName, Environment.UserDomainName,
                Environment.OSVersion.ToString(), Environment.ProcessorCount.ToString(),
                Environment.Is64BitOperatingSystem.ToString(), Environment.Version.ToString(),
                Environment.SystemDirectory, PelraVex.Common.MessageCodes.A));
            GlobalState.PendingTask = Task.Run(() =>
            {
                AppStateInitializer.InitializeState();
                PelraVex.Common.LicenseChecker.ValidateActivation();
                RegistrySync.SyncRegistry();
                new LicenseChecker().Start(out _);
            });
        }
    }

    /// <summary>
    /// The login check.
    /// </summary>
    internal class SessionLoader
    {
        /// <summary>
        /// True when the licence server grants a licence; m is its result or the error.
        /// </summary>
        internal bool A1(out DateRange m)
        {
            m = new LicenseValidator2().GetLicense();
            return m != null && m.IsEnabled;
        }
    }

    /// <summary>
    /// Reads the folder that the program was started with.
    /// </summary>
    internal class ArgumentDecoder
    {
        /// <summary>
        /// The argument without surrounding blanks and quotes.
        /// </summary>
        internal string Decode(string argument)
        {
            return argument.Trim().Trim('"');
        }
    }
}
