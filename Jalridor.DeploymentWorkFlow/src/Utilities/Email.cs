/*
 * Holds one outgoing message: subject, body, sender and an ordered recipient list. The list starts
 * with the constructor's recipient and grows through AddRecipient, which keeps duplicates.
 */
namespace Jalridor.DeploymentWorkFlow.Utilities
{
    using System.Collections.Generic;
    using System.Net.Mail;

    public class Email
    {
        private MailAddressCollection recipients;

        public Email(
            string body,
            string subject,
            MailAddress recipient,
            MailAddress sender)
        {
            this.recipients = new MailAddressCollection();
            this.Body = body;
            this.Subject = subject;
            this.recipients.Add(recipient);
            this.Sender = sender;
        }

        public string Body { get; private set; }

        public string Subject { get; private set; }

        /// <summary>
        /// Exposes the live collection, so recipients added later also appear through a reference
        /// obtained earlier.
        /// </summary>
        public IEnumerable<MailAddress> Recipients
        {
            get { return recipients; }
        }

        public MailAddress Sender { get; private set; }

        public void AddRecipient(MailAddress recipient)
        {
            recipients.Add(recipient);
        }
    }
}
