/*
 * Exposes two SOAP web methods that send email over SMTP and differ only in whether the body is
 * marked as HTML. Both pass their arguments to one private helper. It builds a message with the
 * given sender as both Sender and From, adds every recipient, and sends it synchronously.
 */
using System.ComponentModel;
using System.Net.Mail;
using System.Web;
using System.Web.Services;

namespace Jalridor.EmailWebService
{
    /// <summary>
    /// Summary description for EmailService.
    /// </summary>
    [WebService(Namespace = "http://emailwebservice.example/")]
    [WebServiceBinding(
        ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(
        false)]
    public class EmailService : WebService
    {
        [WebMethod]
        public void SendEmail(
            string body, string subject, string sender, string[] recipients)
        {
            SendMessage(body, subject, sender, recipients, isBodyHtml: false);
        }

        [WebMethod]
        public void SendHtmlEmail(
            string body, string subject, string sender, string[] recipients)
        {
            SendMessage(body, subject, sender, recipients, isBodyHtml: true);
        }

        private static void SendMessage(string body, string subject,
            string sender, string[] recipients, bool isBodyHtml)
        {
            // The parameterless SmtpClient takes its host and delivery settings from application
            // configuration, and both objects are disposed even when sending throws.
            using (var client = new SmtpClient())
            using (var message = new MailMessage())
            {
                // A null array throws here, and an empty one leaves no recipients, so Send rejects
                // the message.
                foreach (var recipient in recipients)
                {
                    message.To.Add(recipient);
                }
                // A malformed sender address throws before anything is sent.
                message.Sender = new MailAddress(sender);
                message.From = new MailAddress(sender);
                message.Body = body;
                message.IsBodyHtml = isBodyHtml;
                message.Subject = subject;
                client.Send(message);
            }
        }
    }
}
