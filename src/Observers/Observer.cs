/*
 * Declares the observer half of a pair with Subject: implementers receive one boolean through
 * Update.
 */
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;

using Microsoft.Office.Tools.Ribbon;

using SP = System.Windows;
using OutlookAddIn1.Api;
using OutlookAddIn1.Settings;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using OutlookAddIn1.UserControls;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace OutlookAddIn1.Observers
{
    public interface Observer
    {
        /// <summary>
        /// The boolean is the only payload an observer is given.
        /// </summary>
        void Update(bool value);
    }
}
