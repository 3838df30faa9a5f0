/*
 * Groups a company with its locations and the IDs of its products and users.
 */
using System.Collections.Generic;

namespace LicenseV2Models.Models
{
    public class CompanyWrapper
    {
        public Company Company { get; set; }
        public List<Location> Locations { get; set; }
        public List<long> ProductIDs { get; set; }
        public List<long> UserIDs { get; set; }
    }
}
