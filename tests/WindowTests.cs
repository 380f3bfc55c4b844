using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CrashSceneInvestigator;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSI.Tests
{
    // Runs Program.Main in this process and answers the first window it shows
    public class WindowTests
    {
        private static int RunAndAnswer(string[] args, Action<Form> answer)
        {
            EventHandler onIdle = null;
            onIdle = (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    Application.Idle -= onIdle;
                    answer(form);
                }
            };
            Application.Idle += onIdle;
            try
            {
                return Program.Main(args);
            }
            finally
            {
                Application.Idle -= onIdle;
            }
        }

        [Fact]
        public void Help_ShowsTheUsageWindowWithTheVersionAndIcon()
        {
            string intro = null;
            int iconWidth = 0;
            string regPathText = null;
            int exitCode = RunAndAnswer(new[] { "--help" }, form =>
            {
                intro = form.Controls["introLabel"].Text;
                iconWidth = form.Icon.Width;
                regPathText = form.Controls["regPathDescriptionLabel"].Text;
                form.Close();
            });

            Assert.Equal(0, exitCode);
            Assert.StartsWith("Diagnostic Mode Helper gathers log files (Dev. build at ", intro);
            Assert.Equal(16, iconWidth); // the program's own icon, not Mono's 32 pixel default
            Assert.StartsWith("Raise logging level while in diagnostic mode (/l)", regPathText);
        }

        [Theory]
        [InlineData("Unknown option \"--bogus\"", "--bogus")]
        [InlineData("Option \"/p\" needs a value", "/-e", "/p")]
        [InlineData("--diagnostic requires the product name to be set with --product", "/d", "--no-events")]
        public void WrongCommandLine_ShowsTheUsageWindowWithTheMessage(string message, params string[] args)
        {
            string intro = null;
            int exitCode = RunAndAnswer(args, form =>
            {
                intro = form.Controls["introLabel"].Text;
                form.Close();
            });

            Assert.Equal(1, exitCode);
            Assert.Equal(message, intro);
        }

        [Theory]
        [InlineData(null)]
        [InlineData(3)]
        public void Diagnostic_RaisesTheLoggingLevelUntilOkThenRestoresIt(int? oldLevel)
        {
            string keyName = @"HKEY_CURRENT_USER\Software\Lorrovik Systems\CSI Test " + Guid.NewGuid().ToString("N");
            if (oldLevel.HasValue)
            {
                Registry.SetValue(keyName, "Logging level", oldLevel.Value, RegistryValueKind.DWord);
            }
            string folderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folderPath);
            string oldFolderPath = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folderPath;
            try
            {
                object raisedLevel = null;
                int exitCode = RunAndAnswer(
                    new[] { "--diagnostic", "--product", "CSI Test Product", "--reg-path", keyName + @"\Logging level", "--no-events" },
                    form =>
                    {
                        raisedLevel = Registry.GetValue(keyName, "Logging level", null);
                        form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    });

                Assert.Equal(0, exitCode);
                Assert.Equal(6, raisedLevel); // LoggingLevels.DiagnosticMessage2
                Assert.Equal(oldLevel, (int?) Registry.GetValue(keyName, "Logging level", null));
                Assert.Single(Directory.GetFiles(folderPath, "CSI *.zip"));
            }
            finally
            {
                Environment.CurrentDirectory = oldFolderPath;
                Directory.Delete(folderPath, true);
                Registry.CurrentUser.DeleteSubKeyTree(keyName.Substring(keyName.IndexOf('\\') + 1), false);
            }
        }
    }
}
