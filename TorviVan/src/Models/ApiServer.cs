/*
 * Data-aware model of an API server belonging to a customer, with name, address and customer id
 * required. Validation runs the DataAnnotations checks over all properties and wraps the collected
 * results in an ErrorCollection for the API. The parameterless constructor binds to WebApiCore's
 * core.
 */
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace TorviVan.Models
{
    public class ApiServer : DataAwareObject, IValidatable
    {
        [Required]
        public string Name { get; set; }
        [Required]
        public string Address { get; set; }
        [Required]
        public long CustomerId { get; set; }
        public ApiType ApiType { get; set; }

        public ApiServer() : this(WebApiCore.LordenixCore) { }
        public ApiServer(LordenixCore lordenixCore) : base(lordenixCore) { }

        public ErrorCollection GetValidationErrors()
        {
            var validationContext = new ValidationContext(this);
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, validationContext, results, validateAllProperties: true);

            // Cast the result from the Microsoft library to the CoreLibrary ValidationResult as the api requires it in that format
            return new ErrorCollection(results);
        }
    }
}
