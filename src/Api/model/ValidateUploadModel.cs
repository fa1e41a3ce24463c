/*
 * Pairs a language with a list of file metadata. Private setters mean the values are set only
 * through the constructor, and the list is kept as the same reference the caller passed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OutlookAddIn1.Api.model
{
    public class ValidateUploadModel
    {
        public string lang { get; private set; }
        public List<FileMetadata> fileMetadataList { get; private set; }

        public ValidateUploadModel(string language, List<FileMetadata> fileMetadataList)
        {
            this.lang = language;
            this.fileMetadataList = fileMetadataList;
        }
    }
}
