/*
 * Enumerates compatibility outcomes; an unset field defaults to UNKNOWN, whose value is 0.
 */
using System.Net.Http;

namespace OutlookAddIn1
{
    public enum CompatibilityState
    {
        UNKNOWN,
        VALID,
        UPDATE_RECOMMENDED,
        UPDATE_REQUIRED
    }
}
