/*
 * Checks the ActionType catalogue and how adding actions drives a release's status. The first test
 * looks types up by numeric id and by status and expects shared instances. The second adds Create
 * and then SendToTest and follows the resulting status.
 */
namespace Jalridor.Tests
{
    using System;
    using System.Linq;
    using Jalridor.DeploymentWorkFlow.Models;
    using Xunit;

    public class ActionTypeTests
    {
        [Fact]
        public void CatalogueFindsTypesByIdAndByStatus()
        {
            // Assert.Same proves Construct returns the catalogue's shared instance rather than a
            // copy, so action types can be compared by reference.
            ActionType putOnStaging = ActionType.Construct(5);
            Assert.Same(ActionType.PutOnStaging, putOnStaging);
            Assert.Equal("put on staging", putOnStaging.Name);
            Assert.Equal("The release is on the staging server.", putOnStaging.Description);
            Assert.Equal(new[] { "testers@example.com" }, putOnStaging.EmailRecipients);
            Assert.Same(ActionType.None, ActionType.Construct(0));
            // An id with no entry in the catalogue throws instead of returning None.
            Assert.Throws<ArgumentOutOfRangeException>(() => ActionType.Construct(10));

            var forCreated = ActionType.GetActionTypesForStatus(ReleaseStatus.Created);
            // Sequence equality compares in order, so this also fixes the order in which actions
            // are offered.
            Assert.Equal(new[] { "SendToTest", "FailDeployment", "Cancel" }, forCreated.Select(t => t.Key));
            // Canceled offers no further actions.
            Assert.Empty(ActionType.GetActionTypesForStatus(ReleaseStatus.Canceled));
        }

        [Fact]
        public void AddActionMovesTheReleaseToTheResultingStatus()
        {
            var release = new Release(0, DateTime.Now, "Title", null, ReleaseStatus.None, null);
            release.AddAction(new ReleaseAction(0, DateTime.Now, ActionType.Create, null, "dev"));
            Assert.Equal(ReleaseStatus.Created, release.Status);
            release.AddAction(new ReleaseAction(0, DateTime.Now, ActionType.SendToTest, null, "dev"));
            Assert.Equal(ReleaseStatus.Testing, release.Status);
            Assert.Equal(2, release.Actions.Count());
        }
    }
}
