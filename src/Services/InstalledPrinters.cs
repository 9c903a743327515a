/*
 * Lists installed printer names for the platform it runs on; the async entry point picks the
 * Windows or Unix routine on a thread-pool thread. On Linux and macOS names come from running
 * lpstat -a and taking the first token of each output line, cleaned of invisible direction marks
 * and de-duplicated in output order. Failures are logged to the console and yield an empty list
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;  // Required for Unix printers

namespace BraillePrinterApp.Services
{
    public class InstalledPrinters
    {
        public static List<string> GetInstalledPrintersWindows()
        {
            return new List<string>();

        }

        /// <summary>
        /// Strips bidirectional control marks and surrounding whitespace so names compare and print
        /// without invisible characters; null or blank input gives an empty string, which the
        /// caller then skips.
        /// </summary>
        private static string SanitizePrinterName(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            // Remove Unicode bidi/invisible characters
            return input
                .Replace("\u200F", "")  // RIGHT-TO-LEFT MARK
                .Replace("\u200E", "")  // LEFT-TO-RIGHT MARK
                .Replace("\u202A", "")  // LEFT-TO-RIGHT EMBEDDING
                .Replace("\u202B", "")  // RIGHT-TO-LEFT EMBEDDING
                .Replace("\u202C", "")  // POP DIRECTIONAL FORMATTING
                .Replace("\u202D", "")  // LEFT-TO-RIGHT OVERRIDE
                .Replace("\u202E", "")  // RIGHT-TO-LEFT OVERRIDE
                .Trim();
        }



        // Get local printers on Linux/macOS using lpstat
        public static List<string> GetInstalledPrintersUnix()
        {
            var printers = new List<string>();
            try
            {
                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "lpstat",
                        Arguments = "-a",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                    }
                };

                process.Start();
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                if (!string.IsNullOrEmpty(error))
                {
                    Console.WriteLine("[Debug] lpstat error:\n" + error);
                }

                // A non-zero exit code leaves the list empty even if output was produced; error
                // text is only logged.
                if (process.ExitCode == 0 && !string.IsNullOrEmpty(output))
                {
                    string[] lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
                    foreach (var line in lines)
                    {
                        var trimmed = line.Trim();
                        if (!string.IsNullOrWhiteSpace(trimmed))
                        {
                            // lpstat -a might return something like "PrinterName accepting since..."
                            int spaceIndex = trimmed.IndexOf(' ');
                            // Each line keeps only the text before its first space, e.g.
                            // "Lab_Embosser accepting requests since ..." gives "Lab_Embosser"; a
                            // line without spaces is used whole.
                            string printerName = SanitizePrinterName(spaceIndex > 0 ? trimmed.Substring(0, spaceIndex) : trimmed);

                            // Contains keeps the first occurrence of a name and drops repeats,
                            // preserving lpstat's order.
                            if (!string.IsNullOrEmpty(printerName) && !printers.Contains(printerName))
                            {
                                printers.Add(printerName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure to start lpstat, such as the command not being installed, lands here
                // and returns the list as built so far, normally empty.
                Console.WriteLine("Error getting Unix printers: " + ex.Message);
            }
            return printers;
        }

        public async Task<List<string>> GetInstalledPrintersAsync()
        {
            // The platform check and the blocking process call run inside Task.Run so a UI caller
            // is not held while lpstat executes.
            return await Task.Run(() =>
            {
                if (OperatingSystem.IsWindows())
                    return GetInstalledPrintersWindows();
                else
                    return GetInstalledPrintersUnix();
            });
        }

    }
}
