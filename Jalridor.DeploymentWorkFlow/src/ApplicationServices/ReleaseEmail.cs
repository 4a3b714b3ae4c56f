/*
 * Builds and sends the notification mail for one action taken on a release. SendEmail collects the
 * action's non-empty recipient strings and stops if there are none. Otherwise it composes a
 * subject and a plain-text body from the release, the action and application settings, and hands
 * an Email to the injected IEmailUtility. The body helpers only format text, and an empty comment
 * or description drops its whole section.
 */
namespace Jalridor.DeploymentWorkFlow.ApplicationServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Mail;
    using Jalridor.DeploymentWorkFlow.Infrastructure;
    using Jalridor.DeploymentWorkFlow.Models;
    using Jalridor.DeploymentWorkFlow.Utilities;

    public class ReleaseEmail
    {
        private IEmailUtility emailUtility;

        public ReleaseEmail(IEmailUtility emailUtility)
        {
            this.emailUtility = emailUtility;
        }

        public void SendEmail(Release release, ReleaseAction releaseAction)
        {
            var recipients = GetRecipients(releaseAction);
            // With no usable address the method returns before reading any setting, so no mail is
            // sent and nothing is thrown.
            if (recipients.Count == 0)
            {
                return;
            }

            string body = GetBody(release, releaseAction);
            // Name turns the action type's class name into lower-case words, so an ApproveTest
            // action on release R1 gives "Release: R1, approve test".
            string subject = StringUtility.FormatInvariant(
                "Release: {0}, {1}",
                release.Title,
                releaseAction.ActionType.Name);
            var mainRecipient = recipients.First();

            // For some reason, the Gmail sender has to be sent as a parameter
            var sender = new MailAddress(
                ConfigurationUtility.GetValue("EmailSender"));

            var email = new Email(body, subject, mainRecipient, sender);
            foreach (var recipient in recipients.Skip(1))
            {
                email.AddRecipient(recipient);
            }

            // The configured sender is also added as a recipient, so it receives a copy of every
            // mail sent.
            email.AddRecipient(sender);

            emailUtility.SendEmail(email);
        }

        private static string GetBody(Release release, ReleaseAction action)
        {
            string actions = GetActionsString(release.Actions);
            string releaseDescription = GetReleaseDescription(release);
            string comment = GetActionComment(action);

            // Placeholders are not in argument order: {5}, the ReleaseManagement setting, signs
            // the greeting, while {3} description, {4} history and {6} EmailBottom follow the
            // separator. {2} and {3} begin with their own line breaks, so they leave no blank
            // lines when empty.
            return StringUtility.FormatInvariant(@"Hi,

Here is an update about the release: {0}.

{1}{2}

Greetings,
{5}


----
{3}

Previous actions for this release:
{4}
{6}",
                release.Title,
                action.ActionType.Description,
                comment,
                releaseDescription,
                actions,
                ConfigurationUtility.GetValue("ReleaseManagement"),
                ConfigurationUtility.GetValue("EmailBottom"));
        }

        private static string GetActionComment(ReleaseAction action)
        {
            if (string.IsNullOrEmpty(action.Comment))
            {
                return string.Empty;
            }

            return StringUtility.FormatInvariant(
                "\r\n{0}",
                action.Comment);
        }

        private static string GetReleaseDescription(Release release)
        {
            if (string.IsNullOrEmpty(release.Description))
            {
                return string.Empty;
            }

            return StringUtility.FormatInvariant(
                "\r\nFurther details about this release:\r\n\r\n{0}",
                release.Description);
        }

        private static string GetActionsString(
            IEnumerable<ReleaseAction> actions)
        {
            string text = string.Empty;
            // Newest actions come first, each rendered through its ToString and preceded by a line
            // break, so a non-empty result starts with a newline.
            foreach (var action in actions.OrderByDescending(a => a.Created))
            {
                text = string.Concat(
                    text,
                    Environment.NewLine,
                    action);
            }

            return text;
        }

        private static MailAddressCollection GetRecipients(
            ReleaseAction releaseAction)
        {
            var recipients = new MailAddressCollection();
            foreach (string email in releaseAction.EmailRecipients)
            {
                // MailAddressCollection.Add rejects null or empty strings, so they are skipped
                // here; a malformed address still makes Add throw.
                if (!string.IsNullOrEmpty(email))
                {
                    recipients.Add(email);
                }
            }

            return recipients;
        }
    }
}
