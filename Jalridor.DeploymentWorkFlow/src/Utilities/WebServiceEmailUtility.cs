namespace Jalridor.DeploymentWorkFlow.Utilities
{
    using System.Linq;
    using Jalridor.DeploymentWorkFlow.emailwebservicereference;

    /// <summary>
    /// Sends each e-mail through the e-mail web service, as plain text.
    /// </summary>
    public class WebServiceEmailUtility : IEmailUtility
    {
        public void SendEmail(Email email)
        {
            using (var service = new EmailService())
            {
                service.SendEmail(
                    email.Body,
                    email.Subject,
                    email.Sender.ToString(),
                    email.Recipients.Select(r => r.ToString()).ToArray());
            }
        }
    }
}
