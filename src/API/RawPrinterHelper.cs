/*
 * Prints by starting the lp command as a child process, with each option passed as its own
 * argument, and piping the content to its standard input. Any exception is written to the console
 * and becomes a false result instead of being thrown.
 */
using System.Diagnostics;
using System.Text;

namespace BraillePrinterApp.API
{
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Sends the content unchanged to the named CUPS queue (`lp -d NAME -o raw`, the content on
        /// standard input), under documentName as the job title when one is given. True when lp
        /// took the job.
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string content, string? documentName)
        {
            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = "lp",
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                // Each option and its value are separate arguments, so a printer name or title
                // with spaces reaches lp as one word without shell quoting.
                startInfo.ArgumentList.Add("-d");
                startInfo.ArgumentList.Add(printerName);
                startInfo.ArgumentList.Add("-o");
                startInfo.ArgumentList.Add("raw");
                if (documentName != null)
                {
                    startInfo.ArgumentList.Add("-t");
                    startInfo.ArgumentList.Add(documentName);
                }

                using var process = Process.Start(startInfo)!;
                // ASCII encoding turns any character above 127 into '?', so the content must
                // already be ASCII braille.
                var bytes = Encoding.ASCII.GetBytes(content);
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                // Closing standard input ends the job data for lp; both output streams are then
                // read to the end before WaitForExit.
                process.StandardInput.Close();
                process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                if (!string.IsNullOrEmpty(error))
                {
                    Console.WriteLine("[Debug] lp error:\n" + error);
                }
                return process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error sending to printer: " + ex.Message);
                return false;
            }
        }
    }
}
