/*
 * Maps each service request from callers of IEvolutionFactory to a concrete service object, and
 * reports which release the factory answers for. Every Get method builds a new instance with a
 * parameterless constructor and returns it upcast to a contract type. The factory keeps no fields,
 * so the methods share no state, and they can be called in any order. Two callers, or two calls
 * from one caller, never receive the same service object from here.
 */
using EvolutionLibrary.Contracts.Factories;
using EvolutionLibrary.Contracts.Models;
using EvolutionLibrary.Contracts.Models.Agent;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Branch;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Models.DeliveryAddress;
using EvolutionLibrary.Contracts.Models.EscalateGroup;
using EvolutionLibrary.Contracts.Models.IncidentType;
using EvolutionLibrary.Contracts.Models.Supplier;
using EvolutionLibrary.Contracts.Models.TransactionCode;
using EvolutionLibrary.Contracts.Services.Customer;
using EvolutionLibrary.Contracts.Services.FixedAsset;
using EvolutionLibrary.Contracts.Services.GlAccount;
using EvolutionLibrary.Contracts.Services.Incident;
using EvolutionLibrary.Contracts.Services.Initialization;
using EvolutionLibrary.Contracts.Services.InvoiceLine;
using EvolutionLibrary.Contracts.Services.ItemGroup;
using EvolutionLibrary.Contracts.Services.Project;
using EvolutionLibrary.Contracts.Services.StockItem;
using EvolutionLibrary.Contracts.Services.Supplier;
using EvolutionLibrary.Contracts.Services.TaxRate;
using EvolutionLibrary.Contracts.Services.TransactionCode;
using EvolutionLibrary.Contracts.Services.UnitOfMeasure;
using EvolutionLibrary.Contracts.Services.UserDefinedField;
using EvolutionLibrary.Contracts.Services.Warehouse;
using EvolutionLibrary.Contracts.Services.Workflow;
using System;

using EvolutionLibrary._7._00.Services.Agent;
using EvolutionLibrary._7._00.Services.Branch;
using EvolutionLibrary._7._00.Services.ContactPerson;
using EvolutionLibrary._7._00.Services.Customer;
using EvolutionLibrary._7._00.Services.DeliveryAddress;
using EvolutionLibrary._7._00.Services.EscalateGroup;
using EvolutionLibrary._7._00.Services.FixedAsset;
using EvolutionLibrary._7._00.Services.GlAccount;
using EvolutionLibrary._7._00.Services.Incident;
using EvolutionLibrary._7._00.Services.IncidentType;
using EvolutionLibrary._7._00.Services.IncidentTypeGroup;
using EvolutionLibrary._7._00.Services.Initialization;
using EvolutionLibrary._7._00.Services.InvoiceLine;
using EvolutionLibrary._7._00.Services.ItemGroup;
using EvolutionLibrary._7._00.Services.Project;
using EvolutionLibrary._7._00.Services.StockItem;
using EvolutionLibrary._7._00.Services.Supplier;
using EvolutionLibrary._7._00.Services.TaxRate;
using EvolutionLibrary._7._00.Services.TransactionCode;
using EvolutionLibrary._7._00.Services.UnitOfMeasure;
using EvolutionLibrary._7._00.Services.UserDefinedField;
using EvolutionLibrary._7._00.Services.Warehouse;
using EvolutionLibrary._7._00.Services.Workflow;

namespace EvolutionLibrary._7._20.Factories {
    /// <summary>
    /// Factory for the 7.20 release of the accounting system; callers select it by comparing
    /// Version against the target release. The 7.20 release is served by the 7.00 services.
    /// </summary>
    public class Evolution720Factory : IEvolutionFactory {
        /// <summary>
        /// A new Version is built on each read from major 7 and minor 20, with build and revision
        /// left undefined (-1). Minor is an integer, so this is 7.20 and not 7.2, and it sorts
        /// above 7.3 because 20 &gt; 3. It equals new Version(7, 20), but it compares below new
        /// Version(7, 20, 0) because the undefined build -1 is less than 0.
        /// </summary>
        public Version Version { get { return new Version(7, 20); } }
        /// <summary>
        /// Nothing is cached, so any state the supplier service holds lives only as long as the
        /// caller keeps the returned object.
        /// </summary>
        public IEvolutionSupplierService GetSupplierService() {
            return new SupplierService();
        }

        public IEvolutionGLAccountService GetGLAccountService() {
            return new GLAccountService();
        }

        public IEvolutionInitializationService GetInitializationService() {
            return new InitializationService();
        }

        public IEvolutionStockItemService GetStockItemService() {
            return new StockItemService();
        }

        public IEvolutionCustomerService GetCustomerService() {
            return new CustomerService();
        }

        /// <summary>
        /// The return type is only the generic IBaseService&lt;EvolutionContactPerson&gt; contract,
        /// not a dedicated interface, so callers see just that contract's members unless they cast.
        /// The same holds for the incident type, escalate group, agent, incident type group,
        /// delivery address and branch methods below.
        /// </summary>
        public IBaseService<EvolutionContactPerson> GetContactPersonService() {
            return new ContactPersonService();
        }

        public IEvolutionUserDefinedFieldService GetUserDefinedFieldService() {
            return new UserDefinedFieldService();
        }

        public IEvolutionTransactionCodeService GetTransactionCodeService() {
            return new TransactionCodeService();
        }

        public IBaseService<EvolutionIncidentType> GetIncidentTypeService() {
            return new IncidentTypeService();
        }

        public IBaseService<EvolutionEscalateGroup> GetEscalateGroupService() {
            return new EscalateGroupService();
        }

        public IBaseService<EvolutionAgent> GetAgentService() {
            return new AgentService();
        }

        public IBaseService<EvolutionIncidentTypeGroup> GetIncidentTypeGroupService() {
            return new IncidentTypeGroupService();
        }

        public IEvolutionWarehouseService GetWarehouseService() {
            return new WarehouseService();
        }

        public IEvolutionInvoiceLineService GetInvoiceLineService() {
            return new InvoiceLineService();
        }

        public IEvolutionUnitOfMeasureService GetUnitOfMeasureService() {
            return new UnitOfMeasureService();
        }

        /// <summary>
        /// Incidents, their logs and their actions come from three separate methods and three
        /// separate objects, so a caller needing all three must request each one.
        /// </summary>
        public IEvolutionIncidentService GetIncidentService() {
            return new IncidentService();
        }

        public IEvolutionIncidentLogService GetIncidentLogService() {
            return new IncidentLogService();
        }

        public IEvolutionIncidentActionService GetIncidentActionService() { 
            return new IncidentActionService();
        }

        /// <summary>
        /// Delivery addresses are exposed only through the generic base contract for
        /// EvolutionDeliveryAddress.
        /// </summary>
        public IBaseService<EvolutionDeliveryAddress> GetDeliveryAddressService() {
            return new DeliveryAddressService();
        }

        public IEvolutionTaxRateService GetTaxRateService() {
            return new TaxRateService();
        }

        public IEvolutionProjectService GetProjectService() {
            return new ProjectService();
        }

        /// <summary>
        /// Branches get the generic base contract as well, unlike the project and tax rate services
        /// around them, which have dedicated interfaces.
        /// </summary>
        public IBaseService<EvolutionBranch> GetBranchService() {
            return new BranchService();
        }

        /// <summary>
        /// A fresh workflow service is returned per call, like every other method here.
        /// </summary>
        public IEvolutionWorkflowService GetWorkflowService() { 
            return new WorkflowService();
        }

        public IEvolutionItemGroupService GetItemGroupService() { 
            return new ItemGroupService();
        }

        /// <summary>
        /// Fixed assets, their types and their locations are split across three methods, each
        /// returning its own new object under a separate contract interface.
        /// </summary>
        public IEvolutionFixedAssetService GetFixedAssetService() {
            return new FixedAssetService();
        }

        public IEvolutionFixedAssetTypeService GetFixedAssetTypeService() {
            return new FixedAssetTypeService();
        }

        public IEvolutionFixedAssetLocationService GetFixedAssetLocationService() {
            return new FixedAssetLocationService();
        }
    }
}
