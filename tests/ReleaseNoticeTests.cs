namespace Jalridor.Tests
{
    using System;
    using System.Configuration;
    using Jalridor.DeploymentWorkFlow.ApplicationServices;
    using Jalridor.DeploymentWorkFlow.Models;
    using Jalridor.DeploymentWorkFlow.Repositories;
    using Jalridor.DeploymentWorkFlow.Utilities;
    using Xunit;

    /// <summary>
    /// Runs the whole chain: the repository on the SQL Server stand-in, the notice, the library's
    /// web reference, the hosted e-mail web service and the SMTP server.
    /// </summary>
    public class ReleaseNoticeTests
    {
        [Fact]
        public void AddActionWithEmailSendsTheNoticeToTheConfiguredRecipients()
        {
            string title = "Notice " + Guid.NewGuid();
            // Under Mono the web services client moves its application domain to the web
            // configuration, which, in a domain with no entry assembly as the test runner's, holds
            // none of the library's settings; a domain of its own keeps that from the other tests.
            AppDomain domain = AppDomain.CreateDomain(
                "notice",
                null,
                AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("title", title);
                domain.DoCallBack(AddActions);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            string message = SmtpLog.WaitForMessage("Release: " + title + ", send to test");
            Assert.NotNull(message);
            Assert.Contains("To: testers@example.com, developers@example.com, releases@example.com", message);
            Assert.Contains("From: releases@example.com", message);
            Assert.Contains("The release is ready to be tested.", message);
            Assert.Contains("Build 42 is ready.", message);
            Assert.Contains("Fixes the login page.", message);
            Assert.Contains("create by dev", message);
            Assert.Contains("Release management", message);
            Assert.DoesNotContain(
                SmtpLog.Messages(),
                m => m.Contains("Subject: Release: " + title + ", merge to trunk"));
        }

        private static void AddActions()
        {
            var repository = new SqlReleaseRepository(
                ConfigurationManager.ConnectionStrings["Deployment"].ConnectionString);
            var service = new ReleaseService(repository, new WebServiceEmailUtility());
            Release release = ReleaseRepositoryTests.NewRelease(
                (string)AppDomain.CurrentDomain.GetData("title"),
                "Fixes the login page.");
            repository.AddRelease(release);

            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.MergeToTrunk, null, "dev"),
                true);
            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.SendToTest, "Build 42 is ready.", "dev"),
                true);
        }
    }
}
