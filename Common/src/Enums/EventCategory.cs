/*
 * Categories for tracked events, numbered from 0 in declaration order.
 */
namespace Common.Enums
{
    public enum EventCategory
    {
        TotalSchedulingActivities = 0,
        ProductInstallationTracking,
        AuthenticationRequest,
        ClickToCall,
        Error,
        Lync
    }
}
