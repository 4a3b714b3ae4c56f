/*
 * Round-trips releases through the SQL repository and the release service against the database
 * named by the Deployment connection string. Each test builds a release with NewRelease, stores
 * it, and reads it back by the id AddRelease assigned. Nothing is deleted afterwards. The tests
 * therefore rely on fresh ids and relative order, not on counts.
 */
namespace Jalridor.Tests
{
    using System;
    using System.Configuration;
    using System.Linq;
    using Jalridor.DeploymentWorkFlow.ApplicationServices;
    using Jalridor.DeploymentWorkFlow.Models;
    using Jalridor.DeploymentWorkFlow.Repositories;
    using Xunit;

    /// <summary>
    /// Runs against the SQL Server stand-in that .ci/run starts.
    /// </summary>
    public class ReleaseRepositoryTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own repository
        /// object.
        /// </summary>
        private readonly SqlReleaseRepository repository = new SqlReleaseRepository(
            ConfigurationManager.ConnectionStrings["Deployment"].ConnectionString);

        internal static Release NewRelease(string title, string description)
        {
            var release = new Release(0, DateTime.Now, title, description, ReleaseStatus.None, null);
            // The Create action moves the release to Created before it is stored.
            release.AddAction(new ReleaseAction(0, DateTime.Now, ActionType.Create, "First build", "dev"));
            return release;
        }

        [Fact]
        public void AddedReleaseReadsBackWithItsAction()
        {
            Release release = NewRelease("Added", string.Empty);
            repository.AddRelease(release);

            Release stored = repository.GetReleaseById(release.Id);
            Assert.Equal("Added", stored.Title);
            // An empty description is expected to read back as null.
            Assert.Null(stored.Description);
            Assert.Equal(ReleaseStatus.Created, stored.Status);
            Assert.True((DateTime.Now - stored.Created).Duration() < TimeSpan.FromMinutes(1));
            ReleaseAction action = stored.Actions.Single();
            // The in-memory action carries the same nonzero id as the stored one, so AddRelease
            // writes the new ids back into the objects passed in.
            Assert.Equal(release.Actions.Single().Id, action.Id);
            Assert.NotEqual(0, action.Id);
            Assert.Same(ActionType.Create, action.ActionType);
            Assert.Equal("First build", action.Comment);
            Assert.Equal("dev", action.CreatedBy);
            // An unknown id gives null rather than an exception.
            Assert.Null(repository.GetReleaseById(-1));
        }

        [Fact]
        public void ReleasesAreListedNewestFirst()
        {
            Release older = NewRelease("Older", null);
            Release newer = NewRelease("Newer", null);
            repository.AddRelease(older);
            repository.AddRelease(newer);

            var ids = repository.GetReleases().Select(r => r.Id).ToList();
            // Releases from earlier runs may also be listed, so only the relative position of
            // these two is checked.
            Assert.True(ids.IndexOf(newer.Id) < ids.IndexOf(older.Id));
            // Listed releases carry no actions; histories come only from GetReleaseById.
            Assert.Empty(repository.GetReleases().First().Actions);
        }

        [Fact]
        public void UpdateReleaseChangesTitleAndDescription()
        {
            Release release = NewRelease("Before", "Old text");
            repository.AddRelease(release);
            // No e-mail utility is given, so the service calls below must complete without one.
            var service = new ReleaseService(repository, null);

            service.UpdateRelease(release.Id, "After", "New text");
            // An unknown id must be ignored without throwing, since the test goes on to its
            // assertions.
            service.UpdateRelease(-1, "Unknown", null);

            Release stored = repository.GetReleaseById(release.Id);
            Assert.Equal("After", stored.Title);
            Assert.Equal("New text", stored.Description);
            // Changing the title and description adds no action to the history.
            Assert.Single(stored.Actions);
        }

        [Fact]
        public void AddActionStoresOnlyTheNewAction()
        {
            Release release = NewRelease("Tested", null);
            repository.AddRelease(release);
            var service = new ReleaseService(repository, null);

            service.AddAction(
                release.Id,
                new ReleaseAction(0, DateTime.Now, ActionType.SendToTest, null, "tester"),
                false);

            Release stored = repository.GetReleaseById(release.Id);
            Assert.Equal(ReleaseStatus.Testing, stored.Status);
            // Stored actions come back newest first, and the Create action stored earlier is not
            // written a second time.
            Assert.Equal(new[] { ActionType.SendToTest, ActionType.Create }, stored.Actions.Select(a => a.ActionType));
            // The first action is the new SendToTest one, whose null comment survives the round
            // trip.
            Assert.Null(stored.Actions.First().Comment);
        }
    }
}
