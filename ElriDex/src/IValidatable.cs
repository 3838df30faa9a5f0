/*
 * Types that report their validation problems as an ErrorCollection.
 */
using ElriDex.Models;
using System.ComponentModel.DataAnnotations;

namespace ElriDex
{
    public interface IValidatable
    {
        ErrorCollection GetValidationErrors();
    }
}
