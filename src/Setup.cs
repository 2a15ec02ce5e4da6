/*
 * Unpacks a zip embedded in the executable into a fresh temp folder and runs a command script from
 * it in a hidden console, returning 0 on success. Unless /quiet is passed, it first asks the user
 * to confirm and returns 1 on cancel. Any failure, including a nonzero script exit code, returns 2
 * and shows the message unless quiet.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;

internal static class Setup {
    [STAThread]
    private static int Main(string[] args) {
        Application.EnableVisualStyles();
        // The argument must match exactly; it suppresses both the confirmation and the error box.
        bool quiet = Array.IndexOf(args, "/quiet") >= 0;
        if (!quiet && MessageBox.Show(
                "Install TalviRa for your Windows account?" + "\n\n" +
                "Sign in with your talvira.com account to use the TalviRa app, the 3D training simulators and Engineering. " +
                "Setup adds Start menu and desktop shortcuts, and the app can be removed from Settings > Apps.",
                "TalviRa Setup", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK) {
            return 1;
        }
        string temp = Path.Combine(Path.GetTempPath(), "CircaEngineeringSetup");
        try {
            // Clearing an earlier folder keeps leftover files from mixing with this archive's
            // contents.
            if (Directory.Exists(temp)) { Directory.Delete(temp, true); }
            Directory.CreateDirectory(temp);
            using (Stream sm = Assembly.GetExecutingAssembly().GetManifestResourceStream("app.zip"))
            using (ZipArchive archive = new ZipArchive(sm, ZipArchiveMode.Read)) {
                foreach (ZipArchiveEntry e in archive.Entries) {
                    string dest = Path.GetFullPath(Path.Combine(temp, e.FullName));
                    // Entries whose resolved path leaves the temp folder are skipped, e.g.
                    // "../x.cmd" resolves into the parent directory.
                    if (!dest.StartsWith(temp, StringComparison.OrdinalIgnoreCase)) { continue; }
                    // Names ending in a separator are folder records with no data.
                    if (e.FullName.EndsWith("/") || e.FullName.EndsWith("\\")) { Directory.CreateDirectory(dest); continue; }
                    // Parents are created because a file entry may precede or lack its folder
                    // entry.
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    using (Stream src = e.Open()) using (FileStream dst = File.Create(dest)) { src.CopyTo(dst); }
                }
            }
            string install = Path.Combine(temp, "CircaEngineering", "install.cmd");
            // cmd /c strips the outer quote pair, so the inner pair keeps a path with spaces
            // intact.
            ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c \"\"" + install + "\"\"");
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            Process proc = Process.Start(psi);
            proc.WaitForExit();
            // A nonzero exit is raised as an exception so it reaches the shared error path.
            if (proc.ExitCode != 0) { throw new Exception("The installer step returned code " + proc.ExitCode + "."); }
            return 0;
        } catch (Exception ex) {
            if (!quiet) {
                MessageBox.Show("Setup could not finish:\n\n" + ex.Message, "TalviRa Setup", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return 2;
        }
    }
}
