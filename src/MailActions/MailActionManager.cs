using System.Collections.Generic;

namespace OutlookAddIn1.MailActions
{
    /// <summary>
    /// The actions (invite, encrypt) that apply to one mail item when it is sent.
    /// </summary>
    public class MailActionManager
    {
        public ISet<MailAction> MailActions { get; } = new HashSet<MailAction>();

        public void AddMailAction(MailAction mailAction)
        {
            MailActions.Add(mailAction);
        }
    }
}
