/*
 * xUnit tests for activation and validation. Each test starts with fresh static InfoApp and
 * InfoUser objects and a new temporary SetupDirectory. The tests then drive Activate, Check,
 * DeActivate and Validate and assert on the static error and state values these calls leave
 * behind. Async calls are wrapped so that a hang fails the test instead of blocking the run.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EvtaDor.Infos;
using EvtaDor.Security;
using Xunit;
using static EvtaDor.Security.AppActivationUtils;

namespace EvtaDor.Tests
{
    // InfoAppStatic.Info, InfoUserStatic.Info and the activation/validation state are static
    [CollectionDefinition(ActivationTests.Statics)]
    public class StaticsCollection { }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so other classes in the "Security
    /// statics" collection cannot change these static values while a test runs.
    /// </summary>
    [Collection(Statics)]
    public class ActivationTests
    {
        public const string Statics = "Security statics";

        readonly string file;

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor resets the statics and
        /// SetupDirectory before every test.
        /// </summary>
        public ActivationTests()
        {
            InfoAppStatic.Info = new InfoApp
            {
                Base = { ProjName = "Proj", AppNameShort = "App", AppIdent = "M", ProgVer = "1.0", System = "Win", Language = "cz" },
                Ext = { TargetArea = "A|B", TargetLocation = "L" },
                AppActivation = { SignKey = "activation-key" },
            };
            InfoUserStatic.Info = new InfoUser();
            SetupDirectory = TestDirs.NewTemp();
            file = Path.Combine(SetupDirectory, "AppActivation.xml");
        }

        /// <summary>
        /// If the task has not finished after 20 seconds, WhenAny returns the delay, and
        /// Assert.Same fails the test; awaiting the task afterwards rethrows any exception it ended
        /// with.
        /// </summary>
        static async Task Bounded(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(20000)));
            await task;
        }

        [Fact]
        public async Task ActivateRefusesUserAndWritesNoFile()
        {
            // An empty Ident is refused as ErrUserIdent before the password is looked at.
            InfoUserStatic.Info = new InfoUser { TargetArea = "A", TargetLocation = "L", Ident = "", Psw = "ZZZAAAA---" };
            await Bounded(Activate());
            Assert.Equal(EnumActivationError.ErrActUsr, ActivationError);
            Assert.Equal(UserIdentAndPsw.EnumUserErr.ErrUserIdent, InfoUserStatic.Info.UserError);

            // a check sum is three letters, so "---" is always wrong
            InfoUserStatic.Info = new InfoUser { TargetArea = "A", TargetLocation = "L", Ident = "0101000011", Psw = "ZZZAAAA---" };
            await Bounded(Activate());
            Assert.Equal(EnumActivationError.ErrActUsr, ActivationError);
            Assert.Equal(UserIdentAndPsw.EnumUserErr.ErrCrcPswd, InfoUserStatic.Info.UserError);
            Assert.NotEqual(EnumActivationState.DoneActive, ActivationState);
            // A refused activation must leave no AppActivation.xml in SetupDirectory.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void CheckRefusesMissingOrBadlySignedFileAndDeActivateRemovesIt()
        {
            // With no file present, Check reports ErrFileNone; the hand-written file below has a
            // signature that does not match, so Check reports ErrFileSig.
            Check();
            Assert.Equal(EnumActivationError.ErrFileNone, ActivationError);

            File.WriteAllText(file, "<AppActivation><MsgIdent>1</MsgIdent><MsgSignature>0123ABCD</MsgSignature></AppActivation>");
            Check();
            Assert.Equal(EnumActivationError.ErrFileSig, ActivationError);
            Assert.NotEqual(EnumActivationState.DoneActive, ActivationState);

            EnumActivationEvent raised = EnumActivationEvent.None;
            OnActivatonEvent = e => raised = e;
            // The handler is cleared in finally, so a leftover handler cannot reach later tests
            // even if DeActivate throws.
            try { DeActivate(); } finally { OnActivatonEvent = null; }
            Assert.False(File.Exists(file));
            Assert.Equal(EnumActivationState.NoActive, ActivationState);
            Assert.Equal(EnumActivationEvent.DeActivated, raised);
        }

        [Fact]
        public async Task ValidateOffLeavesNoneAndUnreachableServerGivesErrValWeb()
        {
            // Validate(false) must leave ValidationState at None.
            await Bounded(AppValidationUtils.Validate(false));
            Assert.Equal(EnumValidationState.None, AppValidationUtils.ValidationState);

            // validation set up on its own settings, with nothing listening on the port
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            InfoAppStatic.Info = new InfoApp { Base = { AppNameShort = "App" }, AppValidation = { SignKey = "validation-key", ServerAddress = $"http://127.0.0.1:{port}/", ServerPsw = "x" } };

            await Bounded(AppValidationUtils.Validate());
            Assert.Equal(EnumValidationState.ErrValWeb, AppValidationUtils.ValidationState);
            Assert.Null(AppValidationUtils.AppValidationRec);
        }

        [Fact]
        public async Task ValidateIsRefusedByTheLicenceServerStandIn()
        {
            using (var server = new ScriptServerFixture())
            {
                InfoAppStatic.Info = new InfoApp { Base = { AppNameShort = "App" }, AppValidation = { SignKey = "validation-key", ServerAddress = server.Url, ServerPsw = "x" } };
                await Bounded(AppValidationUtils.Validate());
                Assert.Equal(EnumValidationState.ErrSrvInPsw, AppValidationUtils.ValidationState);
            }
        }
    }
}
