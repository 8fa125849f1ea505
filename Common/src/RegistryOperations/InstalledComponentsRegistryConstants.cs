/*
 * Constant strings for registry access: a component key locator and a flag name.
 */
namespace Common.RegistryOperations
{
    static class InstalledComponentsRegistryConstants
    {
        public const string InstalledComponentsRegistryLocator = @"zaltatro Virtual Office\S4B";
        public const string UseTestGoogleAnalytics = "UseTestGA";
    }
}
