/*
 * Step with id 100 that marks a release Failed. It applies to the same seven statuses as Cancel;
 * the different order has no effect because only membership is tested. It sorts just before
 * Cancel.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class FailDeployment : ActionType
    {
        public override int Id
        {
            get { return 100; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Failed; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get
            {
                return new ReleaseStatus[]
                {
                    ReleaseStatus.Created,
                    ReleaseStatus.Testing,
                    ReleaseStatus.TestApproved,
                    ReleaseStatus.Uploaded,
                    ReleaseStatus.Staging,
                    ReleaseStatus.StagingApproved,
                    ReleaseStatus.Deploying
                };
            }
        }
    }
}
