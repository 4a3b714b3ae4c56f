namespace Jalridor.DeploymentWorkFlow.Repositories
{
    using Jalridor.DeploymentWorkFlow.Models;

    public interface IReleaseRepository
    {
        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        Release GetReleaseById(int id);

        void UpdateRelease(Release release);
    }
}
