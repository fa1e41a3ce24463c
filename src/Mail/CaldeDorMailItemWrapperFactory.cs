using System;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    public abstract class CaldeDorMailItemWrapperFactory
    {
        public abstract CaldeDorMailItem CreateCaldeDorMailItemWrapper(Microsoft.Office.Interop.Outlook.MailItem item, Ribbon ribbon,
            string id, Microsoft.Office.Interop.Outlook.Explorer explorer);

        public static void SetInitialMailItemHash(CaldeDorMailItem caldeDorMailItem)
        {
            var mailHash = GetCurrentMailHash(caldeDorMailItem, caldeDorMailItem.MailItem).Trim();
            UserPropertyUtil.CreateOrUpdate(caldeDorMailItem.MailItem, UserPropertyName.MAIL_HASH, mailHash);
        }

        //Generates an MD5 hash from the recipients and the content of the message
        public static string GetCurrentMailHash(CaldeDorMailItem caldeDorMailItem, MailItem item)
        {
            string value = "";
            //Take recipients, ID, subject and body and get a hash
            try{
                string recs ="";
                foreach (Microsoft.Office.Interop.Outlook.Recipient r in item.Recipients) {
                    recs +=r.Address;
                }
                value = string.Format("{0}{1}{2}{3}", recs, caldeDorMailItem.ID, item.Subject, item.Body).Trim(); //Mail hash is from the recipients, the ID, the subject and the body
            } catch (System.Runtime.InteropServices.COMException){}
            try
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value)));
                }
            }
            catch (System.Exception)
            {
            }
            return value;
        }
    }
}
