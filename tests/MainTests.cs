using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using PluginEvroDex;
using USBClassLibraryDemo;
using Xunit;

namespace Tests
{
    /// <summary>The TMS stand-in on localhost:8444, reading Work/data.json.</summary>
    public class TmsServer : IDisposable
    {
        /// <summary>
        /// Shared by every test through the class fixture; UnreachableTmsIsReported kills it, and
        /// the next constructor's EnsureRunning starts a new one because HasExited is then true.
        /// </summary>
        public Process Process;

        public void EnsureRunning()
        {
            if (Process != null && !Process.HasExited) return;
            string work = MainTests.Work;
            Process = Process.Start(new ProcessStartInfo("python3", $"{MainTests.Repo}/stubs/tms/server.py {work}/data.json 8444 {work}/server.pem {work}/server.key") { UseShellExecute = false });
            // Polls up to 100 times with a 100 ms sleep after each failed connect, about 10 s in
            // all, returning at the first successful connection; if none succeeds it returns
            // anyway and the test fails later.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new TcpClient("localhost", 8444).Close(); return; } catch (SocketException) { }
        }

        public void Dispose()
        {
            if (Process != null && !Process.HasExited) Process.Kill();
        }
    }

    /// <summary>
    /// Each test starts with a fresh SoftHSM2 token holding certificate 1A01 (user PIN 1111) and the stand-in's
    /// data with an unlock request and a renewal to 1A02; the dialogs are answered in order from a list.
    /// </summary>
    public class MainTests : IClassFixture<TmsServer>, IDisposable
    {
        public const string Work = "/tmp/pluginevrodex-tests";
        /// <summary>
        /// Four levels up from the test output directory.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// Compared exactly with log entries, including the embedded newline.
        /// </summary>
        const string UnlockAsk = "Bạn có một yêu cầu mở khóa token\nBạn có đồng ý mở khóa không?";
        const string RenewAsk = "Token có một yêu cầu gia hạn chứng thư số\nBạn có đồng ý gia hạn hay không?";
        const string ChangeAsk = "Token có một yêu cầu thay đổi thông tin chứng thư số\nBạn có đồng ý thay đổi hay không?";

        readonly TmsServer server;
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Consumed by Question, PinUsbToken and PinNewUsbToken dialogs in order; Notification
        /// dialogs take no answer.
        /// </summary>
        Queue<string> answers;
        System.Windows.Forms.Timer answering;
        Main main;

        public MainTests(TmsServer server)
        {
            this.server = server;
            // Set before the token is created and before any Main is built; SOFTHSM2_CONF is where
            // SoftHSM2 reads its configuration.
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Work + "/softhsm2.conf");
            Environment.SetEnvironmentVariable("USB_DEVICES_DIR", Work + "/usb");
            // Rebuilds the token, so earlier PIN or certificate changes never leak into the next
            // test; the symlink is the library path OnToken opens.
            Sh($"{Repo}/stubs/setup-token {Work} && ln -sf /usr/lib/softhsm/libsofthsm2.so {Work}/libsofthsm2.so");
            Plug(true);
            server.EnsureRunning();
        }

        public void Dispose()
        {
            // The timer goes first so no tick answers dialogs of a Main being disposed.
            answering?.Dispose();
            main?.Dispose();
        }

        static void Sh(string command)
        {
            // Standard output is read to the end before WaitForExit so a full pipe cannot stall
            // the child.
            var p = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        /// <summary>
        /// Plain text replacement of every occurrence; the Contains check makes a mistyped fragment
        /// fail instead of silently changing nothing.
        /// </summary>
        static void Data(string from, string to)
        {
            string text = File.ReadAllText(Work + "/data.json");
            Assert.Contains(from, text);
            File.WriteAllText(Work + "/data.json", text.Replace(from, to));
        }

        static void Plug(bool present)
        {
            Directory.CreateDirectory(Work + "/usb");
            // Deleting a directory that is not there throws, so unplugging requires the device to
            // be present.
            if (!present) { Directory.Delete(Work + "/usb/1-1", true); return; }
            Directory.CreateDirectory(Work + "/usb/1-1");
            // Values end in a newline, as sysfs files do.
            File.WriteAllText(Work + "/usb/1-1/idVendor", "25dd\n");
            File.WriteAllText(Work + "/usb/1-1/idProduct", "2371\n");
        }

        /// <summary>Creates Main as Program does, answering each dialog it shows with the next answer.</summary>
        void Start(params string[] answers)
        {
            this.answers = new Queue<string>(answers);
            answering?.Dispose();
            // Ticks every 100 ms; ToList copies the modal forms first because answering closes
            // them and changes OpenForms.
            answering = new System.Windows.Forms.Timer { Interval = 100 };
            answering.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) Answer(f); };
            answering.Start();
            // Disposing the old Main lets a second Start in one test run the check again from the
            // beginning.
            main?.Dispose();
            // Assertions right after Start rely on the dialogs having been answered before the
            // constructor returns, the timer ticking inside each dialog's modal loop.
            main = new Main();
        }

        void Answer(Form f)
        {
            // Searches nested controls; indexing [0] throws if the name is absent.
            Func<string, Control> c = name => f.Controls.Find(name, true)[0];
            log.Add(f is Notification || f is Question ? c("lblMessage").Text : f.GetType().Name);
            if (f is Notification) { f.Close(); return; }
            // Any answer other than "yes" clicks No.
            if (f is Question) { ((Button)c(answers.Dequeue() == "yes" ? "btnYes" : "btnNo")).PerformClick(); return; }
            if (f is PinUsbToken) c("txtPin").Text = answers.Dequeue();
            // The same PIN goes into both fields so confirmation matches.
            if (f is PinNewUsbToken) c("txtPin").Text = c("txtPinConfirm").Text = answers.Dequeue();
            ((Button)c("btnOK")).PerformClick();
        }

        static void Pump(Func<bool> done)
        {
            // Processes messages for at most 100 × 50 ms, about 5 s; Pump(() => false) simply
            // waits the full time so unplug events are handled.
            for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); Thread.Sleep(50); }
        }

        /// <summary>Opens the token as the program does and runs the check on a logged-in or public session.</summary>
        static T OnToken<T>(Func<Session, T> check, string pin = null)
        {
            using (var pkcs11 = new Pkcs11(Work + "/libsofthsm2.so", false))
            using (Session session = Helpers.FindSlot(pkcs11).OpenSession(false))
            {
                // Login throws on a wrong PIN, so OnToken(s => true, pin) passing proves the
                // token's current user PIN.
                if (pin != null) session.Login(CKU.CKU_USER, pin);
                return check(session);
            }
        }

        /// <summary>Serial and CKA_ID (hex) of each certificate on the token.</summary>
        static string[] TokenCertificates()
        {
            // Each entry reads like "1A01 id 01": the serial as hex from X509Certificate2 and
            // CKA_ID as dash-separated hex from BitConverter.
            return OnToken(s => s.FindAllObjects(new List<ObjectAttribute> { new ObjectAttribute(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE) })
                .Select(h => s.GetAttributeValue(h, new List<CKA> { CKA.CKA_VALUE, CKA.CKA_ID }))
                .Select(a => new X509Certificate2(a[0].GetValueAsByteArray()).SerialNumber + " id " + BitConverter.ToString(a[1].GetValueAsByteArray()))
                .ToArray());
        }

        [Fact]
        public void StartsHiddenWithNoToken()
        {
            Plug(false);
            var started = new Main();
            bool visible = true;
            // After 1.5 s of the running message loop the timer records Visible and closes the
            // form, which ends Application.Run.
            var timer = new System.Windows.Forms.Timer { Interval = 1500 };
            timer.Tick += (s, e) => { timer.Stop(); visible = started.Visible; started.Close(); };
            timer.Start();
            Application.Run(started);
            Assert.False(visible);
        }

        [Fact]
        public void PlugRunsTheCheckAndUnplugDisconnects()
        {
            Plug(false);
            // With no device present nothing is asked; each later plug-in asks to unlock, answered
            // "no" both times.
            Start("no", "no");
            Assert.Empty(log);
            Plug(true);
            Pump(() => log.Count == 1);
            Plug(false);
            Pump(() => false);
            Plug(true);
            Pump(() => log.Count == 2);
            Assert.Equal(new[] { UnlockAsk, UnlockAsk }, log);
        }

        [Fact]
        public void MissingLibraryAsksToInstallTheTokenManager()
        {
            // Removing the symlink makes the library unloadable for Main.
            File.Delete(Work + "/libsofthsm2.so");
            Start();
            Assert.Equal(new[] { "Yêu cầu cài đặt phần mềm Token Manager EvroDex!" }, log);
        }

        [Fact]
        public void UnlockSetsTheNewUserPinAndTheRenewalFollowsOnTheSameSession()
        {
            // Answers in order: accept unlock, new PIN 2222, accept renewal, then 2222 again for
            // the renewal login, so the renewal uses the PIN just set; CertificateSelection takes
            // no answer and is only confirmed.
            Start("yes", "2222", "yes", "2222");
            Assert.Equal(new[] { UnlockAsk, "PinNewUsbToken", "Token đã được mở khóa thành công!", RenewAsk, "CertificateSelection", "PinUsbToken", "Cập nhật chứng thư số thành công!" }, log);
            Assert.True(OnToken(s => true, "2222"));
            Assert.Contains("\"unlock\": null", File.ReadAllText(Work + "/data.json"));
        }

        [Fact]
        public void WrongSoPinGoesOnToTheRenewalAndDeclinedUnlockStops()
        {
            // A changed SO PIN makes the unlock fail, yet the renewal is still offered, and
            // declined here.
            Data("\"sopin\": \"12345678\"", "\"sopin\": \"87654321\"");
            Start("yes", "2222", "no");
            Assert.Equal(new[] { UnlockAsk, "PinNewUsbToken", "Mã SOPIN sai!", RenewAsk }, log);
            log.Clear();
            Start("no");
            Assert.Equal(new[] { UnlockAsk }, log);
            // The declined unlock leaves the original user PIN.
            Assert.True(OnToken(s => true, "1111"));
        }

        [Fact]
        public void RenewalReplacesTheCertificateOnTheKey()
        {
            // With the unlock entry gone only the renewal remains.
            Data("\"UNLOCK-1\"", "null");
            Start("yes", "1111");
            Assert.Equal(new[] { RenewAsk, "CertificateSelection", "PinUsbToken", "Cập nhật chứng thư số thành công!" }, log);
            // The old certificate is replaced and the new one keeps CKA_ID 01.
            Assert.Equal(new[] { "1A02 id 01" }, TokenCertificates());
            Assert.Contains("\"requests\": []", File.ReadAllText(Work + "/data.json"));
        }

        [Fact]
        public void CertificateAlreadyOnTheTokenOnlyUpdatesTheServer()
        {
            Data("\"UNLOCK-1\"", "null");
            // Lowercase 1a01 still matches the token's 1A01, so no dialog is shown and only the
            // server record is cleared.
            Data("\"certificateSN\": \"1A02\"", "\"certificateSN\": \"1a01\"");
            Start();
            Assert.Empty(log);
            Assert.Contains("\"requests\": []", File.ReadAllText(Work + "/data.json"));
        }

        [Fact]
        public void ChangeOfDetailsAsksAndUnknownCodeDoesNothing()
        {
            Data("\"UNLOCK-1\"", "null");
            // Service code 3 asks about a change of details; code 7 produces no dialog at all.
            Data("\"serviceCode\": \"2\"", "\"serviceCode\": \"3\"");
            Start("no");
            Assert.Equal(new[] { ChangeAsk }, log);
            log.Clear();
            Data("\"serviceCode\": \"3\"", "\"serviceCode\": \"7\"");
            Start();
            Assert.Empty(log);
        }

        [Theory]
        [InlineData("\"certificateSNold\": \"1A01\"", "\"certificateSNold\": \"1A02\"", "1111", "Chứng thư số không thuộc trong danh sách cập nhật")]
        [InlineData("\"sopin\"", "\"sopin\"", "9999", "Mã PIN sai!")]
        [InlineData("\"cert\": \"", "\"cert\": \"!", "1111", "Dữ liệu chứng thư số trên server không hợp lệ!")]
        [InlineData("\"cert\": \"", "\"cert\": \"{0}\", \"was\": \"", "1111", "Lỗi :không tìm thấy cặp key tương ứng với chứng thư số cần cập nhật")]
        public void RenewalErrorsLeaveTheTokenAsItWas(string from, string to, string pin, string notice)
        {
            Data("\"UNLOCK-1\"", "null");
            // {0}: a certificate of another key, the stand-in server's own.
            Data(from, string.Format(to, Convert.ToBase64String(new X509Certificate2(Work + "/server.pem").RawData)));
            Start("yes", pin);
            // Only the last entry is checked because the dialogs before the error are the same for
            // every row.
            Assert.Equal(notice, log.Last());
            Assert.Equal(new[] { "1A01 id 01" }, TokenCertificates());
        }

        [Fact]
        public void UnreachableTmsIsReported()
        {
            // WaitForExit ensures the port is closed before Main tries to connect.
            server.Process.Kill();
            server.Process.WaitForExit();
            Start();
            // Exactly one dialog, an error notice.
            Assert.StartsWith("Lỗi :", Assert.Single(log));
        }

        [Fact]
        public void ClosingClosesTheServiceClient()
        {
            Data("\"UNLOCK-1\"", "null");
            // Code 7 shows nothing, so Main stays open with its client connected.
            Data("\"serviceCode\": \"2\"", "\"serviceCode\": \"7\"");
            Start();
            // The private client field is read by reflection to observe its state after Close.
            var client = (ICommunicationObject)typeof(Main).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            Assert.Equal(CommunicationState.Opened, client.State);
            main.Close();
            Assert.Equal(CommunicationState.Closed, client.State);
        }

        [Fact]
        public void CertificateRules()
        {
            // No device, so Main runs no check and the token stays as set up for the direct calls
            // below.
            Plug(false);
            Start();
            byte[] renewal = File.ReadAllBytes(Work + "/1A02.der");
            byte[] otherKey = new X509Certificate2(Work + "/server.pem").RawData;
            OnToken(s =>
            {
                Assert.True(main.getCerificateBySN(s, "1a01"));
                Assert.False(main.getCerificateBySN(s, "1A02"));
                // 1A02 is not on the token, so deleting it throws with this message.
                Assert.Equal("Không tìm thấy chứng thư số cần xóa sau khi cập nhật", Assert.Throws<Exception>(() => main.DeleteCertificate(s, new X509Certificate2(renewal))).Message);
                // A certificate whose key pair is not on the token cannot be imported.
                Assert.Equal("không tìm thấy cặp key tương ứng với chứng thư số cần cập nhật", Assert.Throws<Exception>(() => main.ImportCertificate(s, otherKey)).Message);
                return true;
            }, "1111");
        }
    }
}
