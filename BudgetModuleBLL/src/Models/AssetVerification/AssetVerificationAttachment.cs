/*
 * Stores a file uploaded for an asset verification. FromStream copies the upload to disk under a
 * generated name and then saves a row describing it. The row keeps the uploader's original name
 * and extension apart from the stored name, and AttachmentUrl rebuilds the on-disk path from
 * FileName. AssetVerification.LoadAttachments reads these rows by verification id.
 */
#region



#endregion

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Lordenix;
using ElriDex;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.AssetVerification
{
    public class AssetVerificationAttachment : DataAwareObject, IValidatable
    {
        [SizeConstraint(255)]
        public string OriginalFileName
        {
            get;
            set;
        }

        /// <summary>
        /// 36 characters fits Guid.ToString() in its default format, which is the name FromStream
        /// assigns.
        /// </summary>
        [SizeConstraint(36)]
        public string FileName
        {
            get;
            set;
        }

        public string FileExtension
        {
            get;
            set;
        }

        public long UploadedByUserId { get; set; }
        public long AssetVerificationId { get; set; }
        public long AssetId
        {
            get;
            set;
        }

        [IgnoreProperty]
        public string AttachmentUrl
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload\\AssetVerification\\" + FileName);
            }
        }

        public AssetVerificationAttachment() : this(ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public AssetVerificationAttachment(LordenixCore core) : base(core) { }

        public static AssetVerificationAttachment FromStream(Stream stream, string fileName, long authenticatedUserId, long assetVerificationId, long assetId)
        {
            // Keeps only the last path segment of the client-supplied name. Example:
            // "scans\photo.jpg" becomes "photo.jpg", which is stored below as OriginalFileName
            // "photo" and FileExtension ".jpg".
            fileName = Path.GetFileName(fileName);

            var buffer = new byte[16 * 1024];
            var read = 0;

            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload\\AssetVerification");
            Directory.CreateDirectory(path);

            var storedFileName = Guid.NewGuid().ToString();

            // Each upload is written to a new file with a generated name.
            using (var output = new FileStream(Path.Combine(path,
                       storedFileName), FileMode.CreateNew))
            {
                // Copies from the stream's current position in 16 KB chunks until Read returns 0.
                // The input stream is not disposed here, so the caller keeps ownership of it.
                // FileMode.CreateNew throws if a file of that name already exists.
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                }
            }

            var obj = new AssetVerificationAttachment
            {
                OriginalFileName = Path.GetFileNameWithoutExtension(fileName),
                FileName = storedFileName,
                FileExtension = Path.GetExtension(fileName),
                UploadedByUserId = authenticatedUserId,
                AssetVerificationId = assetVerificationId,
                AssetId = assetId
            };

            // The row is saved only after the file has been fully written and closed.
            obj.Save();

            return obj;
        }

        public ErrorCollection GetValidationErrors()
        {
            var ctx = new ValidationContext(this);
            var validationResults = new List<ValidationResult>();
            Validator.TryValidateObject(this, ctx, validationResults, true);

            return new ErrorCollection(validationResults);
        }
    }
}
