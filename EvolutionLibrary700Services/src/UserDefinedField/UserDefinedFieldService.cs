namespace EvolutionLibrary._7._00.Services.UserDefinedField
{
    using EvolutionLibrary.Services.UserDefinedField;

    /// <summary>
    /// Inherits every member of the base user-defined field service unchanged.
    /// </summary>
    public class UserDefinedFieldService : BaseUserDefinedFieldService
    {
    }
}
