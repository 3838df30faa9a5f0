/*
 * Stored setting tied to a module, holding a name, a value and its data type as strings.
 * ModuleName is computed from Module and is not stored in a field.
 */
using Lordenix;
using ElriDex.Enums;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using System.ComponentModel.DataAnnotations;
using Lordenix.Helpers;

namespace ElriDex.MEF.Models
{
    public class ModuleSetting : Lordenix.DataAwareObject.DataAwareObject
    {
        public Module Module { get; set; }

        /// <summary>
        /// MinLength and MaxLength bound Name to between 1 and 256 characters and share one error
        /// message.
        /// </summary>
        [SizeConstraint(256), MinLength(1, ErrorMessage = "Please enter a valid name, between 1 and 256 characters."), MaxLength(256, ErrorMessage = "Please enter a valid name, between 1 and 256 characters.")]
        public string Name { get; set; }

        public string Value { get; set; }
        public string DataType { get; set; }

        [IgnoreProperty]
        public string ModuleName
        {
            // Zero (Undefined) means unset, so an unset module yields an empty name instead
            // of a description lookup.
            get
            {
                if (this.Module == Module.Undefined)
                    return string.Empty;

                return this.Module.GetDescription();
            }
        }

        /// <summary>
        /// The parameterless constructor takes its core from ModelCoreProviderHelper.CoreFetcher,
        /// while the other constructor uses the core passed in.
        /// </summary>
        public ModuleSetting() : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }

        public ModuleSetting(LordenixCore core) : base(core)
        {

        }
    }
}
