/*
 * Lists the allowed CORS origins, which are Required for validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;


namespace Lordenix.Application.Configuration
{
    public class CorsConfiguration : IConfigurationSettings
    {
        [Required] public IEnumerable<string> Origins { get; set; }
    }
}
