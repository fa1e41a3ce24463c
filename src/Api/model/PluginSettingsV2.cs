/*
 * Plugin-wide settings object; MetadataCreator reads CaldeDorForAttachmentsOnly from the instance
 * at CaldeDor.PluginSettingsV2. Three members have initializers: AttachmentSizeThreshold is 5,
 * Hostname is "caldedor" and RecipientVerificationOptions is a fresh VerificationOptions. The rest
 * start as false, 0 or null. ToString serializes the whole object, nested settings included, with
 * Json.NET.
 */
using Newtonsoft.Json;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Password;
using OutlookAddIn1.Recipient;
using System.Collections.Generic;

namespace OutlookAddIn1.Api.model
{
    public class PluginSettingsV2
    {

        public bool RegistrationMandatory
        {
            get;
            set;
        }
        public bool EnableLinkCreation
        {
            get;
            set;
        }
        public bool KeepOriginalSubject
        {
            get;
            set;
        }
        public BusinessRulesV1 BusinessRules
        {
            get;
            set;
        }
        public List<string> InternalDomains
        {
            get;
            set;
        }

        public List<string> InternalMailAddresses
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at 5; Json.NET deserialization that omits this property keeps 5.
        /// </summary>
        public int AttachmentSizeThreshold
        {
            get;
            set;
        } = 5;
        /// <summary>
        /// Unlike RecipientVerificationOptions, this one starts null.
        /// </summary>
        public CaldeDorForAttachmentsOnlyV1 CaldeDorForAttachmentsOnly
        {
            get;
            set;
        }
        public bool CaldeDorForFullMailOnly
        {
            get;
            set;
        }
        public string Hostname
        {
            get;
            set;
        } = "caldedor";
        /// <summary>
        /// Created non-null, so readers of its members see null only if null is assigned.
        /// </summary>
        public VerificationOptions RecipientVerificationOptions
        {
            get;
            set;
        } = new VerificationOptions();
        public RestoreSentMailSettingsV1 RestoreSentMailSettings
        {
            get;
            set;
        }
        public bool SendToLocalDomains
        {
            get;
            set;
        }
        public string MailTemplateSubject
        {
            get;
            set;
        }
        public string MailTemplateBody
        {
            get;
            set;
        }
        public string Version
        {
            get;
            set;
        }
        public string CompatibilityState
        {
            get;
            set;
        }
        public bool LicenseValid
        {
            get;
            set;
        }

        public TransferAvailabilitySettingsV1 DownloadSettings
        {
            get;
            set;
        }

        public StyleSettingsV1 StyleSettings
        {
            get;
            set;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
