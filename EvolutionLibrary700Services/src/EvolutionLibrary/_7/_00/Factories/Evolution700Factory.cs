/*
 * Builds the concrete services of the 7.00 service namespaces and hands each one back through its
 * contract interface, so callers that hold only an IEvolutionFactory get working services without
 * naming their types. Each getter constructs a new service with no arguments and keeps no
 * reference to it. The factory has no fields and shares no state between calls, and this code
 * requires no particular order of calls. The Version property identifies the release this set of
 * services belongs to.
 */
using EvolutionLibrary._7._00.Services.ContactPerson;
using EvolutionLibrary._7._00.Services.Customer;
using EvolutionLibrary._7._00.Services.FixedAsset;
using EvolutionLibrary._7._00.Services.GlAccount;
using EvolutionLibrary._7._00.Services.Initialization;
using EvolutionLibrary._7._00.Services.InvoiceLine;
using EvolutionLibrary._7._00.Services.Supplier;
using EvolutionLibrary._7._00.Services.StockItem;
using EvolutionLibrary.Contracts.Factories;
using EvolutionLibrary.Contracts.Models.Agent;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Branch;
using EvolutionLibrary.Contracts.Models.DeliveryAddress;
using EvolutionLibrary.Contracts.Models.EscalateGroup;
using EvolutionLibrary.Contracts.Models.IncidentType;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Services.Customer;
using EvolutionLibrary.Contracts.Services.GlAccount;
using EvolutionLibrary.Contracts.Services.Incident;
using EvolutionLibrary.Contracts.Services.Initialization;
using EvolutionLibrary.Contracts.Services.InvoiceLine;
using EvolutionLibrary.Contracts.Services.Project;
using EvolutionLibrary.Contracts.Services.Supplier;
using EvolutionLibrary.Contracts.Services.StockItem;
using EvolutionLibrary.Contracts.Services.TaxRate;
using EvolutionLibrary.Contracts.Services.Workflow;
using EvolutionLibrary._7._00.Services.IncidentType;
using EvolutionLibrary._7._00.Services.EscalateGroup;
using EvolutionLibrary._7._00.Services.Agent;
using EvolutionLibrary.Contracts.Models;
using EvolutionLibrary._7._00.Services.IncidentTypeGroup;
using EvolutionLibrary.Contracts.Services.Warehouse;
using EvolutionLibrary._7._00.Services.Warehouse;
using EvolutionLibrary._7._00.Services.Incident;
using EvolutionLibrary.Contracts.Services.TransactionCode;
using EvolutionLibrary.Contracts.Services.UnitOfMeasure;
using EvolutionLibrary.Contracts.Services.UserDefinedField;
using System;
using EvolutionLibrary._7._00.Services.DeliveryAddress;
using EvolutionLibrary._7._00.Services.TaxRate;
using EvolutionLibrary._7._00.Services.Project;
using EvolutionLibrary._7._00.Services.Branch;
using EvolutionLibrary._7._00.Services.TransactionCode;
using EvolutionLibrary._7._00.Services.Workflow;
using EvolutionLibrary._7._00.Services.UnitOfMeasure;
using EvolutionLibrary._7._00.Services.ItemGroup;
using EvolutionLibrary._7._00.Services.UserDefinedField;
using EvolutionLibrary.Contracts.Services.ItemGroup;
using EvolutionLibrary.Contracts.Services.FixedAsset;

namespace EvolutionLibrary._7._00.Factories
{
    /// <summary>
    /// Implementing IEvolutionFactory lets this class be swapped for another factory wherever the
    /// interface is used, with the same getters returning different concrete services.
    /// </summary>
    public class Evolution700Factory : IEvolutionFactory
    {
        /// <summary>
        /// The literal 00 is just 0, so this is Major 7, Minor 0 with Build and Revision left at
        /// -1, and ToString gives "7.0". A new Version object is created on every read, so compare
        /// it with Equals or the comparison operators rather than by reference.
        /// </summary>
        public Version Version => new Version(7, 00);

        /// <summary>
        /// Each getter, this one included, runs new on every call and caches nothing, so two calls
        /// return two distinct instances and any state one service holds is not seen by the other.
        /// </summary>
        public IEvolutionSupplierService GetSupplierService() => new SupplierService();

        public IEvolutionGLAccountService GetGLAccountService() => new GLAccountService();

        public IEvolutionInitializationService GetInitializationService() => new InitializationService();

        public IEvolutionStockItemService GetStockItemService() => new StockItemService();

        public IEvolutionCustomerService GetCustomerService() => new CustomerService();

        /// <summary>
        /// Contact persons, like several services below, come back as the generic IBaseService of
        /// their model rather than a dedicated interface, so callers see only the base members
        /// unless they cast.
        /// </summary>
        public IBaseService<EvolutionContactPerson> GetContactPersonService() => new ContactPersonService();

        public IEvolutionUserDefinedFieldService GetUserDefinedFieldService() => new UserDefinedFieldService();

        public IEvolutionTransactionCodeService GetTransactionCodeService() => new TransactionCodeService();

        public IBaseService<EvolutionIncidentType> GetIncidentTypeService() => new IncidentTypeService();

        public IBaseService<EvolutionEscalateGroup> GetEscalateGroupService() => new EscalateGroupService();

        public IBaseService<EvolutionAgent> GetAgentService() => new AgentService();

        public IBaseService<EvolutionIncidentTypeGroup> GetIncidentTypeGroupService() => new IncidentTypeGroupService();

        public IEvolutionWarehouseService GetWarehouseService() => new WarehouseService();

        public IEvolutionInvoiceLineService GetInvoiceLineService() => new InvoiceLineService();

        public IEvolutionUnitOfMeasureService GetUnitOfMeasureService() => new UnitOfMeasureService();

        /// <summary>
        /// The incident, incident log and incident action services are three separate objects from
        /// three getters, so a caller working across incidents, their logs and their actions
        /// obtains each one separately.
        /// </summary>
        public IEvolutionIncidentService GetIncidentService() => new IncidentService();

        public IEvolutionIncidentLogService GetIncidentLogService() => new IncidentLogService();

        public IEvolutionIncidentActionService GetIncidentActionService() => new IncidentActionService();

        public IBaseService<EvolutionDeliveryAddress> GetDeliveryAddressService() => new DeliveryAddressService();

        public IEvolutionTaxRateService GetTaxRateService() => new TaxRateService();

        public IEvolutionProjectService GetProjectService() => new ProjectService();

        public IBaseService<EvolutionBranch> GetBranchService() => new BranchService();

        public IEvolutionWorkflowService GetWorkflowService() => new WorkflowService();

        public IEvolutionItemGroupService GetItemGroupService() => new ItemGroupService();
        /// <summary>
        /// The three fixed-asset getters each return their own instance typed by its own interface,
        /// so assets, asset types and asset locations are reached through separate service objects.
        /// </summary>
        public IEvolutionFixedAssetService GetFixedAssetService() => new FixedAssetService();
        public IEvolutionFixedAssetTypeService GetFixedAssetTypeService() => new FixedAssetTypeService();
        public IEvolutionFixedAssetLocationService GetFixedAssetLocationService() => new FixedAssetLocationService();
    }
}
