/*
 * Groups a product with its module products, its versions and the IDs of its sellers.
 */
using System;
using System.Collections.Generic;

namespace LicenseV2Models.Models
{
    public class ProductWrapper
    {
        public Product Product { get; set; }
        public List<Product> Modules { get; set; }
        public List<Models.Version> Versions { get; set; }
        public List<long> SellerIDs { get; set; }
    }
}
