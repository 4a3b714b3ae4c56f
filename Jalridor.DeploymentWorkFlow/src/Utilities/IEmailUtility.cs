/*
 * Declares the single operation for sending an Email message.
 */
namespace Jalridor.DeploymentWorkFlow.Utilities
{
    public interface IEmailUtility
    {
        void SendEmail(Email email);
    }
}
