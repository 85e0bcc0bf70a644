/*
 * Runs the site for the tests from a private copy of the repository's web folder and stops it
 * afterwards. The constructor walks up to the folder holding start.sh, copies web into a new temp
 * folder without .db files or backup folders, adds the tests' handler, picks a free loopback port
 * and runs start.sh with WEBROOT and PORT set. It returns only once Admin_Register.aspx answers
 * 200. Sql queries the copy's data file through sqlite3, and Dispose stops the script and deletes
 * the copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace telrevex.Tests
{
    /// <summary>Starts the site with the README's start script on a temporary copy of the web root
    /// with a fresh data file and the tests' SessionCode.ashx, and stops it at the end.</summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string BaseUrl;
        private readonly Process process;

        public SiteFixture()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd drops the trailing slash BaseDirectory ends with, so GetDirectoryName yields
            // the parent rather than the same folder.
            while (!File.Exists(Path.Combine(repo, "start.sh")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Root = Path.Combine(Path.GetTempPath(), "telrevex-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(repo, "web"), Root);
            File.Copy(Path.Combine(repo, "tests/SessionCode.ashx"), Path.Combine(Root, "SessionCode.ashx"));

            // Port 0 lets the system choose an unused port; the listener is stopped at once so the
            // site can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";

            ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + Path.Combine(repo, "start.sh") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["WEBROOT"] = Root;
            info.EnvironmentVariables["PORT"] = port.ToString();
            process = Process.Start(info);
            // The handlers discard every line but keep both redirected pipes drained, so the
            // script cannot block on a full pipe.
            process.OutputDataReceived += delegate { };
            process.ErrorDataReceived += delegate { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            try
            {
                WaitForStart();
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        private void WaitForStart()
        {
            DateTime until = DateTime.Now.AddMinutes(3);
            while (true)
            {
                try
                {
                    if (new Browser(BaseUrl).Get("Admin_Register.aspx").Status == HttpStatusCode.OK)
                        break;
                }
                catch (Exception)
                {
                    // Connection failures are retried until the three-minute deadline passes or
                    // the script has exited, then rethrown.
                    if (DateTime.Now > until || process.HasExited)
                        throw;
                }
                // Reached after a non-200 answer or a retried failure.
                if (DateTime.Now > until)
                    throw new TimeoutException("the site did not answer Admin_Register.aspx with 200");
                Thread.Sleep(1000);
            }
        }

        public string Sql(string query)
        {
            // Returns the trimmed standard output, so a COUNT(*) query gives just the number as
            // text.
            ProcessStartInfo info = new ProcessStartInfo("sqlite3", "\"" + Path.Combine(Root, "App_Data/telrevex.db") + "\" \"" + query + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>
        /// Recursive: .db files and folders named backup are skipped at every depth.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                if (!file.EndsWith(".db"))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                if (Path.GetFileName(dir) != "backup")
                    Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose()
        {
            // SIGTERM first lets the script shut down; Kill only follows after 30 seconds without
            // exit.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(30000))
                process.Kill();
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
