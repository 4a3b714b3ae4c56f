/*
 * Runs one pass of the release workflow against the database named by the "Deployment" connection
 * string, with mail sent through the web-service e-mail utility. The new release is stored with
 * its Create action first. Its SendToTest action then goes through the service with true as the
 * last argument. Everything printed is read back from the repository.
 */
namespace Jalridor.Example
{
    using System;
    using System.Configuration;
    using Jalridor.DeploymentWorkFlow.ApplicationServices;
    using Jalridor.DeploymentWorkFlow.Models;
    using Jalridor.DeploymentWorkFlow.Repositories;
    using Jalridor.DeploymentWorkFlow.Utilities;

    /// <summary>
    /// Plays the library's caller: adds a release, sends it to test with an e-mail notice, and
    /// prints the releases, that release's history and the actions offered next.
    /// Usage: Jalridor.Example.exe TITLE DESCRIPTION
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var repository = new SqlReleaseRepository(
                ConfigurationManager.ConnectionStrings["Deployment"].ConnectionString);
            var service = new ReleaseService(repository, new WebServiceEmailUtility());
            string user = Environment.UserName;

            // Both command-line arguments are required; with fewer, args[0] or args[1] throws
            // IndexOutOfRangeException. Id 0 and status None hold only until the Create action
            // below sets the status to Created.
            var release = new Release(0, DateTime.Now, args[0], args[1], ReleaseStatus.None, null);
            release.AddAction(new ReleaseAction(0, DateTime.Now, ActionType.Create, null, user));
            // AddAction and GetReleaseById below look the release up by release.Id, so the release
            // must be stored before either runs.
            repository.AddRelease(release);
            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.SendToTest, null, user),
                true);

            Console.WriteLine("Releases:");
            foreach (Release item in repository.GetReleases())
            {
                Console.WriteLine("  {0}: {1} ({2})", item.Id, item.Title, item.Status);
            }

            // GetReleases returns releases with empty histories, as the repository tests check, so
            // the history is read from a fresh GetReleaseById.
            Release stored = repository.GetReleaseById(release.Id);
            Console.WriteLine("History of release {0}, {1}:", stored.Id, stored.Title);
            foreach (ReleaseAction action in stored.Actions)
            {
                Console.WriteLine("  {0}", action);
            }

            Console.WriteLine("Actions offered for {0}:", stored.Status);
            // The offered actions depend only on the stored status; a Canceled release offers
            // none.
            foreach (ActionType actionType in ActionType.GetActionTypesForStatus(stored.Status))
            {
                Console.WriteLine("  {0}", actionType.Name);
            }
        }
    }
}
