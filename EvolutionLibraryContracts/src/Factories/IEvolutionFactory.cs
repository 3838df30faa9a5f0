/*
 * Lets callers get every Evolution service through one object per Evolution version. A caller
 * chooses a factory by its Version, then asks it for a service and works only through the returned
 * interface. Lookups with nothing beyond reading are typed as IBaseService of their model, so
 * through them a caller can only call the three Get overloads. Services with writes or extra
 * operations have their own interfaces.
 */
using System;
using EvolutionLibrary.Contracts.Models;
using EvolutionLibrary.Contracts.Models.Agent;
using EvolutionLibrary.Contracts.Models.BaseClasses;
using EvolutionLibrary.Contracts.Models.Branch;
using EvolutionLibrary.Contracts.Models.Customer;
using EvolutionLibrary.Contracts.Models.DeliveryAddress;
using EvolutionLibrary.Contracts.Models.EscalateGroup;
using EvolutionLibrary.Contracts.Models.IncidentType;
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

namespace EvolutionLibrary.Contracts.Factories
{
	/// <summary>
	/// Builds the services of one Evolution version; EvolutionFactoryHelper picks the factory whose
	/// Version matches the database by major and minor number.
	/// </summary>
	public interface IEvolutionFactory
	{
		/// <summary>
		/// Matching looks only at major and minor, so a factory whose Version is 7.20 serves a
		/// database reporting 7.20.1 just as well as one reporting 7.20.5.
		/// </summary>
		Version Version { get; }

		IEvolutionSupplierService GetSupplierService();

		IEvolutionGLAccountService GetGLAccountService();

		IEvolutionInitializationService GetInitializationService();

		IEvolutionStockItemService GetStockItemService();

		IEvolutionCustomerService GetCustomerService();

		/// <summary>
		/// As with every getter here typed IBaseService, the caller gets read access only: Get(),
		/// Get(filter) and Get(id).
		/// </summary>
		IBaseService<EvolutionContactPerson> GetContactPersonService();

		IEvolutionUserDefinedFieldService GetUserDefinedFieldService();

		IEvolutionTransactionCodeService GetTransactionCodeService();

		IBaseService<EvolutionIncidentType> GetIncidentTypeService();

		IBaseService<EvolutionEscalateGroup> GetEscalateGroupService();

		IBaseService<EvolutionAgent> GetAgentService();

		IBaseService<EvolutionIncidentTypeGroup> GetIncidentTypeGroupService();

		IEvolutionWarehouseService GetWarehouseService();

		IEvolutionInvoiceLineService GetInvoiceLineService();

		IEvolutionUnitOfMeasureService GetUnitOfMeasureService();

		/// <summary>
		/// Incidents, their log entries and their actions have three separate services; incidents
		/// and log entries can be created and updated, while actions can only be read.
		/// </summary>
		IEvolutionIncidentService GetIncidentService();

		IEvolutionIncidentLogService GetIncidentLogService();

		IEvolutionIncidentActionService GetIncidentActionService();

		IBaseService<EvolutionDeliveryAddress> GetDeliveryAddressService();

		IEvolutionTaxRateService GetTaxRateService();

		IEvolutionProjectService GetProjectService();

		IBaseService<EvolutionBranch> GetBranchService();

		IEvolutionWorkflowService GetWorkflowService();

		IEvolutionItemGroupService GetItemGroupService();

		/// <summary>
		/// Assets can be read and updated, asset types add Create and Delete, and locations can
		/// only be read.
		/// </summary>
		IEvolutionFixedAssetService GetFixedAssetService();

		IEvolutionFixedAssetTypeService GetFixedAssetTypeService();

		IEvolutionFixedAssetLocationService GetFixedAssetLocationService();
	}
}
