/*
 * Reads string values from appSettings. GetValues splits one value on commas and semicolons and
 * drops empty pieces without trimming, so "a;;b, c" yields "a", "b" and " c".
 */
namespace Jalridor.DeploymentWorkFlow.Infrastructure
{
    using System.Configuration;
    using System.Collections.Generic;

    public static class ConfigurationUtility
    {
        public static string GetValue(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }

        public static IEnumerable<string> GetValues(string name)
        {
            string value = GetValue(name);
            return value.Split(
                new char[] { ',', ';' },
                System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
