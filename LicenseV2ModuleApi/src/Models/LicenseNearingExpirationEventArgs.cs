/*
 * Event data that holds one value, the date given as ExpirationDate.
 */
using System;

namespace LicenseV2ModuleApi.Models
{
   public class LicenseNearingExpirationEventArgs
    {
        public DateTime ExpirationDate { get; set; }
    }
}
