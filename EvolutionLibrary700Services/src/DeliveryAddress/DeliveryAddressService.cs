/*
 * Inherits every member of the base delivery address service unchanged.
 */
namespace EvolutionLibrary._7._00.Services.DeliveryAddress
{
    using EvolutionLibrary.Contracts.Services.DeliveryAddress;

    public class DeliveryAddressService : BaseEvolutionDeliveryAddressService
    {
    }
}
