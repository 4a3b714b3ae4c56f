/*
 * Step with id 101 that ends a release as Canceled. It applies to the same seven statuses as
 * FailDeployment, Created through Deploying, and not to Deployed, MergedToTrunk or Completed. It
 * has the highest id among the types for those statuses, so it is listed last.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class Cancel : ActionType
    {
        public override int Id
        {
            get { return 101; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.Canceled; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get
            {
                return new ReleaseStatus[]
                {
                    ReleaseStatus.Created,
                    ReleaseStatus.Deploying,
                    ReleaseStatus.Staging,
                    ReleaseStatus.StagingApproved,
                    ReleaseStatus.TestApproved,
                    ReleaseStatus.Testing,
                    ReleaseStatus.Uploaded
                };
            }
        }
    }
}
