using System.Runtime.InteropServices;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Releases a COM interop wrapper and nulls the typed reference, swallowing the
    /// release failure.
    /// </summary>
    public static class ComObjectManager
    {
        public static void SafeRelease<T>(ref T comObject) where T : class
        {
            if (comObject == null) return;
            try
            {
                Marshal.ReleaseComObject(comObject);
            }
            catch
            {
            }
            comObject = null;
        }
    }
}
