using Redemption;

namespace OutlookAddIn1.RedemptionManagement
{
    /// <summary>
    /// Hands out Redemption's Safe* objects, used where the Outlook object model cannot do the job
    /// (sending an inline response).
    /// </summary>
    public class RedemptionManager
    {
        public static RedemptionManager Instance { get; } = new RedemptionManager();

        private RedemptionManager()
        {
        }

        public SafeExplorer GetNewSafeExplorer()
        {
            return new SafeExplorer();
        }
    }
}
