/*
 * Step with id 2, returned only for a Created release. It moves the release to Testing, where
 * ApproveTest, Cancel and FailDeployment are returned.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class SendToTest : ActionType
    {
        public override int Id
        {
            get { return 2; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Testing; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get { return new ReleaseStatus[] { ReleaseStatus.Created }; }
        }
    }
}
