namespace GALROVEL.FileSystemImplement.Tests {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// Starts Debian's vsftpd on 127.0.0.1 (a free port) with a writable anonymous folder "pub";
    /// the run needs the vsftpd package and root.
    /// </summary>
    public class FtpServerFixture : IDisposable {
        readonly Process _process;
        readonly string _dir;
        public string BaseAddress { get; }
        public string Pub { get; }

        public FtpServerFixture() {
            _dir = Path.Combine(Path.GetTempPath(), "ftp" + Guid.NewGuid().ToString("N"));
            Pub = Path.Combine(_dir, "root", "pub");
            Directory.CreateDirectory(Pub);
            Directory.CreateDirectory("/var/run/vsftpd/empty");
            Process.Start("chown", "ftp " + Pub).WaitForExit();
            int port = FreePort();
            var conf = Path.Combine(_dir, "vsftpd.conf");
            File.WriteAllText(conf, string.Join("\n",
                "listen=YES", "listen_ipv6=NO", "listen_address=127.0.0.1", "listen_port=" + port, "background=NO",
                "anonymous_enable=YES", "local_enable=NO", "no_anon_password=YES", "anon_root=" + Path.Combine(_dir, "root"),
                "write_enable=YES", "anon_upload_enable=YES", "anon_mkdir_write_enable=YES", "anon_other_write_enable=YES",
                "anon_umask=022", "pasv_enable=YES", "pasv_address=127.0.0.1", "seccomp_sandbox=NO",
                "secure_chroot_dir=/var/run/vsftpd/empty", "xferlog_enable=NO", ""));
            _process = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", conf) { UseShellExecute = false });
            for (int i = 0; i < 100; i++) {
                try { using (new TcpClient("127.0.0.1", port)) break; } catch (SocketException) { Thread.Sleep(100); }
            }
            BaseAddress = "ftp://127.0.0.1:" + port + "/pub";
        }

        public static int FreePort() {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }
}
