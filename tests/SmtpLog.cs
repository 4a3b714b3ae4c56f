namespace Jalridor.Tests
{
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Reads the mails that reached the SMTP server started by start-services.sh, which prints
    /// each one to its log.
    /// </summary>
    internal static class SmtpLog
    {
        private const string LogPath = "/tmp/jalridor/smtp.log";
        private const string Separator = "---------- MESSAGE FOLLOWS ----------";

        internal static string[] Messages()
        {
            using (var stream = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().Split(new[] { Separator }, System.StringSplitOptions.None);
            }
        }

        /// <summary>
        /// Returns the message with this subject, or null when none came within ten seconds.
        /// </summary>
        internal static string WaitForMessage(string subject)
        {
            for (int i = 0; i < 100; i++)
            {
                string message = Messages().FirstOrDefault(m => m.Contains("Subject: " + subject));
                if (message != null)
                {
                    return message;
                }

                Thread.Sleep(100);
            }

            return null;
        }
    }
}
