/*
 * Posts a hand-built SOAP envelope to each web method of the locally hosted e-mail service. It
 * then waits for the message to reach the SMTP log and checks the sender, both recipients, the
 * content type and the body. One theory covers plain and HTML sending.
 */
namespace Jalridor.Tests
{
    using System;
    using System.Net;
    using Xunit;

    /// <summary>
    /// Calls the hosted e-mail web service over SOAP, as any client does.
    /// </summary>
    public class EmailServiceTests
    {
        /// <summary>
        /// The service must already be listening at this address when the tests run.
        /// </summary>
        private const string ServiceUrl = "http://localhost:50155/EmailService.asmx";

        [Theory]
        [InlineData("SendEmail", "text/plain")]
        [InlineData("SendHtmlEmail", "text/html")]
        public void WebMethodDeliversToEveryRecipient(string method, string contentType)
        {
            // The GUID makes the subject unique, so the log lookup finds this run's message and
            // not one from an earlier run.
            string subject = method + " " + Guid.NewGuid();
            string envelope = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
  <soap:Body>
    <" + method + @" xmlns=""http://emailwebservice.example/"">
      <body>&lt;p&gt;Body of the mail&lt;/p&gt;</body>
      <subject>" + subject + @"</subject>
      <sender>sender@example.com</sender>
      <recipients><string>one@example.com</string><string>two@example.com</string></recipients>
    </" + method + @">
  </soap:Body>
</soap:Envelope>";
            using (var client = new WebClient())
            {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // The quoted action is the service namespace followed by the method name, matching
                // the element used in the envelope.
                client.Headers["SOAPAction"] = "\"http://emailwebservice.example/" + method + "\"";
                client.UploadString(ServiceUrl, envelope);
            }

            // The NotNull check that follows fails the test when no matching message is returned.
            string message = SmtpLog.WaitForMessage(subject);
            Assert.NotNull(message);
            Assert.Contains("From: sender@example.com", message);
            Assert.Contains("one@example.com", message);
            Assert.Contains("two@example.com", message);
            Assert.Contains("Content-Type: " + contentType, message);
            Assert.Contains("<p>Body of the mail</p>", message);
        }
    }
}
