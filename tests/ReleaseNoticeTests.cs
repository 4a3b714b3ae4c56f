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
            var repository = new SqlReleaseRepository(
                ConfigurationManager.ConnectionStrings["Deployment"].ConnectionString);
            var service = new ReleaseService(repository, new WebServiceEmailUtility());
            string title = "Notice " + Guid.NewGuid();
            Release release = ReleaseRepositoryTests.NewRelease(title, "Fixes the login page.");
            repository.AddRelease(release);

            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.MergeToTrunk, null, "dev"),
                true);
            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.SendToTest, "Build 42 is ready.", "dev"),
                true);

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
    }
}
