/*
 * Formats with the invariant culture, so numbers and dates come out the same on any machine.
 */
namespace Jalridor.DeploymentWorkFlow.Infrastructure
{
    using System.Globalization;

    public static class StringUtility
    {
        public static string FormatInvariant(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
