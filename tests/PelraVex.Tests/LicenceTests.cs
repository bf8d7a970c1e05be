using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.MainForm;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;
using Xunit;

namespace PelraVex.Tests
{
    public class LicenceTests : TestBase
    {
        [Fact]
        public void StartUpWorkEndsWithTheRefusal()
        {
            // The Bootstrapper's constructor starts GlobalState.PendingTask; the refusal is
            // checked only after that work ends.
            new Bootstrapper();
            Task.WaitAll(GlobalState.PendingTask);
            Assert.False(GlobalState.IsLoggedIn);
            Assert.NotEqual(CodeConstants.I, GlobalState.RefreshSeconds);
            Assert.Equal(AppConfig.R, Cms.Gcv(AppStrings.Li));
            Assert.False(new SessionLoader().A1(out var m));
            Assert.False(m.IsEnabled);
            Assert.Equal(AppStrings.Sa, m.Caption);
        }

        /// <summary>
        /// Runs the start-up worker on a window, as its Load does, with start-up work that failed.
        /// </summary>
        [Fact]
        public void StartUpNotifiesWhenItsWorkFails()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The work is already faulted, so StartLoading meets failed start-up work at once.
            GlobalState.PendingTask = Task.FromException(new IOException());
            typeof(MainFormStartup).GetMethod("StartLoading", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new MainWindow() });
            // The notice counts as shown when an open form's first control has text starting with
            // Strings.Kf. It is polled for up to ten seconds.
            Func<bool> shown = () => System.Windows.Forms.Application.OpenForms.Cast<Form>()
                .Any(f => f.Controls.Count > 0 && f.Controls[0].Text.StartsWith(Strings.Kf));
            var until = DateTime.Now.AddSeconds(10);
            while (!shown() && DateTime.Now < until)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(shown());
        }

        [Fact]
        public void ActivationIsRefused()
        {
            var validator = new LicenseValidator();
            // Every input gets the empty string back, including one built from PathFormats.Va and
            // Wv.
            Assert.Equal("", validator.Validate(""));
            Assert.Equal("", validator.Validate("x" + PathFormats.Wv));
            Assert.Equal("", validator.Validate(PathFormats.Va + PathFormats.Wv));
        }

        [Fact]
        public void CardKeyIsRefused()
        {
            Assert.False(new CardKeyManager().AddReg("key"));
            Assert.Null(new CardKeyManager().GetCardKey());
        }

        [Fact]
        public void QuickCreateIsRefused()
        {
            new Bootstrapper();
            Assert.False(ExportRunner.RunExport(Path.Combine(Root, "missing")));
            Assert.False(ExportRunner.RunExport(Folder("site")));
            // Neither a missing path nor an existing folder may add a site to
            // applicationHost.config.
            Assert.Equal(0, new Microsoft.Web.Administration.ServerManager().Sites.Count);
        }

        [Fact]
        public void GetLicenseGivesItsErrors()
        {
            var validator = new LicenseValidator2();
            // ExcludedNames and RefreshSeconds are static on GlobalState, so the finally block
            // resets them and deletes dir, leaving the other tests unaffected.
            GlobalState.ExcludedNames = null;
            Assert.Equal(AppStrings.Sa, validator.GetLicense().Caption);
            var dir = string.Format(PathFormats.Gx, AppConfig.Rt);
            try
            {
                GlobalState.ExcludedNames = new[] { "a" };
                // Once ExcludedNames is set, the caption moves from AppStrings.Sa to
                // AppStrings.Gr.
                Assert.Equal(AppStrings.Gr, validator.GetLicense().Caption);
                Directory.CreateDirectory(dir);
                File.WriteAllText(string.Format(PathFormats.Cu, dir), "x");
                // With a file at the PathFormats.Cu path and RefreshSeconds set to
                // CodeConstants.I, the result is disabled with AppStrings.Dt.
                GlobalState.RefreshSeconds = CodeConstants.I;
                var res = validator.GetLicense();
                Assert.False(res.IsEnabled);
                Assert.Equal(AppStrings.Dt, res.Caption);
            }
            finally
            {
                GlobalState.ExcludedNames = null;
                GlobalState.RefreshSeconds = 0;
                Directory.Delete(dir, true);
            }
        }
    }
}
