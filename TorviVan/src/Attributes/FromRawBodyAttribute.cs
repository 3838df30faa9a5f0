/*
 * Lets an action parameter be bound from the raw request body by returning a
 * RawBodyParameterBinding for it.
 */
using System;
using System.Web.Http;
using System.Web.Http.Controllers;
using TorviVan.Helpers;

namespace TorviVan.Attributes
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class FromRawBodyAttribute : ParameterBindingAttribute
    {
        public override HttpParameterBinding GetBinding(HttpParameterDescriptor parameter)
        {
            // A null descriptor is reported as ArgumentException, not ArgumentNullException.
            if (parameter == null)
                throw new ArgumentException("Invalid parameter");

            return new RawBodyParameterBinding(parameter);
        }
    }
}
