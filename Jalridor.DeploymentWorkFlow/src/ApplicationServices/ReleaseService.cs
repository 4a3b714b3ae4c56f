/*
 * Application operations on a stored release. Each one loads the release by id from the
 * repository, changes it through the release's own methods and writes it back with UpdateRelease.
 */
namespace Jalridor.DeploymentWorkFlow.ApplicationServices
{
    using Jalridor.DeploymentWorkFlow.Models;
    using Jalridor.DeploymentWorkFlow.Repositories;
    using Jalridor.DeploymentWorkFlow.Utilities;

    public class ReleaseService
    {
        private IEmailUtility emailUtility;
        private IReleaseRepository releaseRepository;

        public ReleaseService(
            IReleaseRepository releaseRepository,
            IEmailUtility emailUtility)
        {
            this.emailUtility = emailUtility;
            this.releaseRepository = releaseRepository;
        }

        public void AddAction(
            int releaseId, 
            ReleaseAction action, 
            bool sendEmail)
        {
            Release release = releaseRepository.GetReleaseById(releaseId);
            release.AddAction(action);
            releaseRepository.UpdateRelease(release);
            // The mail goes out only after the update is saved, so a failure while mailing still
            // leaves the new action stored.
            if (sendEmail)
            {
                var releaseEmail = new ReleaseEmail(emailUtility);
                releaseEmail.SendEmail(release, action);
            }
        }

        public void UpdateRelease(
            int releaseId,
            string title, 
            string description)
        {
            Release release = releaseRepository.GetReleaseById(releaseId);
            // An unknown id is ignored silently rather than reported.
            if (release == null)
            {
                return;
            }

            release.UpdateTitleAndDescription(
                title,
                description);
            releaseRepository.UpdateRelease(release);
        }
    }
}
