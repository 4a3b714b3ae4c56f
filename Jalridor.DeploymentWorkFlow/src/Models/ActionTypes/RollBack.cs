/*
 * Step with id 102 that marks a release RolledBack. It applies to Deployed, MergedToTrunk and
 * Completed, and it is the only step returned for Completed. It has the highest id of all types,
 * so it is always listed last.
 */
namespace Jalridor.DeploymentWorkFlow.Models.ActionTypes
{
    using System.Collections.Generic;

    public class RollBack : ActionType
    {
        public override int Id
        {
            get { return 102; }
        }

        public override ReleaseStatus ResultingStatus
        {
            get { return ReleaseStatus.RolledBack; }
        }

        protected override IEnumerable<ReleaseStatus> StatusesToApplyTo
        {
            get 
            {
                return new ReleaseStatus[]
                {
                    ReleaseStatus.Deployed,
                    ReleaseStatus.MergedToTrunk,
                    ReleaseStatus.Completed
                };
            }
        }
    }
}
