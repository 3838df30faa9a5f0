/*
 * Supplies the SQL Server scripts for a set of views and upsert stored procedures, each held in
 * its own overridable string property, and installs them through one initialization entry point.
 * Initialize runs CreateViews and then CreateStoredProcedures. Each of those builds a dictionary
 * from object name to CREATE script and hands it to the database helper reached through
 * EvolutionCoreProvider.CoreFetcher(). The scripts share no state beyond these properties, so a
 * subclass can replace any single script or either creation step by overriding it. Any exception
 * from either step reaches the caller as an EvolutionLibraryException that wraps the original.
 */
using System;
using System.Collections.Generic;
using Lordenix;
using EvolutionLibrary.Contracts.Exceptions;
using EvolutionLibrary.Contracts.Helpers;

namespace EvolutionLibrary.Contracts.Services.Initialization
{
    /// <summary>
    /// Abstract base that implements the initialization contract except for database-context setup,
    /// which each concrete service must provide. The script properties are internal or protected
    /// virtual. Derived types can therefore override individual scripts, but the internal ones only
    /// from the same assembly or from assemblies granted access to its internals.
    /// </summary>
    public abstract class BaseEvolutionInitializationService : IEvolutionInitializationService
    {
        #region IEvolutionInitializationService

        /// <summary>
        /// Left to subclasses, which receive the login result and user name and set up whatever
        /// context they need from them. Initialize in this class does not call it, so any order
        /// required between the two calls is for callers to keep.
        /// </summary>
        public abstract void InitializeDatabaseContext(EvolutionDatabaseLoginResult connections, string username);

        /// <summary>
        /// Creates the views first and then the stored procedures. It returns true on success and
        /// otherwise throws, so in this base class it never returns false; an override may change
        /// that.
        /// </summary>
        public virtual bool Initialize()
        {
            try
            {
                // Views go first; if this step throws, control jumps straight to the catch and no
                // procedure creation is attempted.
                CreateViews();
                // Runs only after every view step has returned without throwing.
                CreateStoredProcedures();
            }
            catch (Exception ex)
            {
                // Every exception type is wrapped again with a fixed message, including one that
                // is already an EvolutionLibraryException. The underlying database error stays
                // reachable through InnerException, so callers catching this type should look
                // there for the cause.
                throw new EvolutionLibraryException("Error during initialization", ex);
            }

            // Reached only when both creation steps completed without throwing.
            return true;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Registers the upsert procedures for supplier, customer, contact person, delivery address
        /// and invoice header. Each dictionary value is read from its virtual property at this
        /// point, so overriding a property changes what is installed without touching this method.
        /// </summary>
        protected virtual void CreateStoredProcedures()
        {
            // Keys are the object names passed to the helper and values are the full CREATE
            // scripts, with key spelling and case passed through unchanged. Dictionary compares
            // keys case-sensitively and ordinally by default, so keys that differ only in case are
            // distinct. An exact duplicate key would make the collection initializer throw
            // ArgumentException before anything reaches the database.
            var items = new Dictionary<string, string>
            {
                {"_AS_AddUpdateSupplier",       AddUpdateSupplier},
                {"_AS_AddUpdateCustomer",       customerAddUpdateStoredProcedure },
                {"_as_AddUpdateContactPerson",  contactPersonAddStoredProcedure },
                {"_AS_AddUpdateDeliveryAddress", AddDeliveryAddressStoredProcedure},
                {"_as_AddUpdateInvNum", addUpdateInvNumStoredProcedure}
            };


            // Hands the whole map to the core database helper in one call, and that helper decides
            // how each name is handled. Exceptions from it propagate to Initialize, which wraps
            // them.
            EvolutionCoreProvider.CoreFetcher().Database.CheckandCreateDatabaseFunctions(items);
        }

        /// <summary>
        /// Registers five views: people with their links, stock items with their group id, supplier
        /// and customer transactions with a signed amount and a contra account, and delivery
        /// addresses with their code text.
        /// </summary>
        protected virtual void CreateViews()
        {
            // Values come from the view properties below. StockViewSQL is the only protected one,
            // so it is the only view script that a subclass in another assembly can replace.
            var items = new Dictionary<string, string>
            {
                {"_AS_PeopleLink",               peopleLinkSQL},
                {"_AS_LinkedStock",              StockViewSQL },
                {"_as_EVO_SupplierTransaction",  AddSupplierTransactionView },
                {"_as_EVO_CustomerTransaction",  AddCustomerTransactionView },
                {"_AS_DeliveryAddress",          DeliveryAddressView }
            };


            // Passes the view map to the view counterpart of the helper used for procedures. It
            // runs before any procedure is created because Initialize calls this method first.
            EvolutionCoreProvider.CoreFetcher().Database.CheckandCreateDatabaseViews(items);
        }

        /// <summary>
        /// Script for an upsert procedure on the Vendor table keyed by DCLink. An id of 0 inserts a
        /// new supplier, a positive id updates that supplier, and in both cases the id ends up in
        /// the result set. A negative id matches neither branch, so nothing is written and the
        /// closing SELECT returns no rows.
        /// </summary>
        internal virtual string AddUpdateSupplier
        {
            // Returns the same verbatim text on every read, and no values are spliced into it in
            // C#. All data enters at execution time through the procedure's own parameters.
            get
            {
                // The name is cut to 50 characters before use, so a 65-character name is stored as
                // its first 50 on insert and update alike. The insert takes account code, name,
                // terms, check-terms flag, class, currency, foreign flag and ageing from
                // parameters. It fills every other column with a blank, zero, NULL, GETDATE() or a
                // fixed flag, and OUTPUT INSERTED.DCLink captures the new key. The update writes
                // those eight values back, then adds the supplied id to the same table variable,
                // so SELECT TOP(1) returns one DCLink from either branch.
                return @"
CREATE Procedure [dbo].[_AS_AddUpdateSupplier]
@SupplierDCLink int,--supplier id
@AccountCode varchar(30),				 -- supplier Code
@Name varchar(80),						  -- supplier Name
@IclassID int,-- vendor group (venClass)
@ForAcc bit, --indicating wether its a foreign currency account or not
@idCurrencyID int,
@CheckTerms   bit,
@idTerms int,
@idAgeing int
AS
BEGIN


DECLARE @t TABLE (
   DCLink int
)

Declare @NameMaxLength varchar(50)
	IF(Len(@Name) >50)
		Begin
			Select @NameMaxLength = (LEFT(@Name,50))
		END 
	Else 
		Begin
			Select @NameMaxLength =@Name
		END
			

	
	--BEGIN
	IF (@SupplierDCLink =0)
		BEGIN	   
			INSERT INTO [dbo].[Vendor]
			(
			   [Account]
			  ,[Name]
			  ,[Title]
			  ,[Init]
			  ,[Contact_Person]
			  ,[Physical1]
			  ,[Physical2]
			  ,[Physical3]
			  ,[Physical4]
			  ,[Physical5]
			  ,[PhysicalPC]
			  ,[Addressee]
			  ,[Post1]
			  ,[Post2]
			  ,[Post3]
			  ,[Post4]
			  ,[Post5]
			  ,[PostPC]
			  ,[Delivered_To]
			  ,[Telephone]
			  ,[Telephone2]
			  ,[Fax1]
			  ,[Fax2]
			  ,[AccountTerms]
			  ,[CT]
			  ,[Tax_Number]
			  ,[Registration]
			  ,[Credit_Limit]
			  ,[Interest_Rate]
			  ,[Discount]
			  ,[On_Hold]
			  ,[BFOpenType]
			  ,[EMail]
			  ,[BankLink]
			  ,[BranchCode]
			  ,[BankAccNum]
			  ,[BankAccType]
			  ,[AutoDisc]
			  ,[DiscMtrxRow]
			  ,[DCBalance]
			  ,[CheckTerms]
			  ,[UseEmail]
			  ,[iBusTypeID]
			  ,[iBusClassID]
			  ,[iCountryID]
			  ,[cAccDescription]
			  ,[cWebPage]
			  ,[dTimeStamp]
			  ,[iClassID]
			  ,[iAreasID]
			  ,[cBankRefNr]
			  ,[iCurrencyID]
			  ,[bStatPrint]
			  ,[bStatEmail]
			  ,[cStatEmailPass]
			  ,[bForCurAcc]
			  ,[bRemittanceChequeEFTS]
			  ,[fForeignBalance]
			  ,[iSettlementTermsID]
			  ,[bSourceDocPrint]
			  ,[bSourceDocEmail]
			  ,[iEUCountryID]
			  ,[iDefTaxTypeID]
			  ,[Vendor_iBranchID]
			  ,[iAgeingTermID]
			  ,[iBankDetailType]
			  ,[cBankAccHolder]
			  ,[cIDNumber]
			  ,[cPassportNumber]
			  ,[cBankCode]
			)
			OUTPUT INSERTED.DCLink INTO @t
				 VALUES(
				 @AccountCode
				,@NameMaxLength
				,''--[Title]
				,''--[Init]
				,''--@Contact
				,''--@Physical1
				,''--@Physical2
				,''--@Physical3
				,''--@Physical4
				,''--@Physical5
				,''--[PhysicalPC]
				,''--[Addressee]
				,''--@Post1
				,''--@Post2
				,''--@Post3
				,''--@Post4
				,''--@Post5 
				,''--[PostPC]
				,''--[Delivered_To]
				,''--@Phone
				,''--@Cell
				,''--@Fax
				, ''--[Fax2]
				,@idTerms--@AccountTerms
				,@CheckTerms--@CheckTerms -- [CT]
				,0--@TaxNumber
				,''--[Registration]
				,0--@CreditLimit
				,0--[Interest_Rate]
				,0--[Discount]
				,0--@On_Hold
				,0--[BFOpenType]
				,''--@Email
				,0--[BankLink]
				,0--[BranchCode]
				,''--[BankAccNum]
				,''--[BankAccType]
				,0--[AutoDisc]
				,0--[DiscMtrxRow]
				,0--[DCBalance]
				,0--[CheckTerms]
				,0--[UseEmail]
				,0--[iBusTypeID]
				,0--[iBusClassID]
				,0--[iCountryID]  -- look this one up
				,''--@AccountDescription --[cAccDescription]
				,''--[cWebPage]
				,GETDATE()--[dTimeStamp]
				,@IclassID --[iClassID]
				,0 --[iAreasID]		 -- look this one up
				,''--[cBankRefNr]
				,@idCurrencyID--[iCurrencyID]	   -- Look this up
				,1--[bStatPrint]
				,0--[bStatEmail]
				,''--[cStatEmailPass]
				,@ForAcc--[bForCurAcc]
				,1--[bRemittanceChequeEFTS]
				,0--[fForeignBalance]
				,0--[iSettlementTermsID]
				,0--[bSourceDocPrint]
				,0--[bSourceDocEmail]
				,0--[iEUCountryID]
				,0--[iDefTaxTypeID]
				,0--[Vendor_iBranchID]
				,@idAgeing--[iAgeingTermID]
				,NULL--[iBankDetailType]
				,''--[cBankAccHolder]
				,''--[cIDNumber]
				,''--[cPassportNumber]
				,NULL--[cBankCode]
				)
		END --INSERT
		IF (@SupplierDCLink >0)
			BEGIN
				 UPDATE Vendor 
					SET 
						Name = @NameMaxLength,
						AccountTerms = @idTerms,
						CT = @CheckTerms,
						iClassID = @IclassID,
						iCurrencyID = @idCurrencyID,
						bForCurAcc = @ForAcc,
						iAgeingTermID = @idAgeing,
						Account = @AccountCode
						WHERE DCLink = @SupplierDCLink

				 INSERT INTO @t VALUES(@SupplierDCLink);

			END -- UPDATE
	
	SELECT TOP(1) DClink FROM @t
END";
            }
        }

        /// <summary>
        /// Script for the customer counterpart on the Client table. A DCLink of 0 inserts a row, a
        /// positive DCLink updates the row with that key, and a negative one matches neither branch
        /// and writes nothing.
        /// </summary>
        internal virtual string customerAddUpdateStoredProcedure
        {
            get
            {
                // The insert maps thirteen inputs onto Client columns, for example Code to Account
                // and Description to Name. It sets the rest to blanks, zeros, NULL, GETDATE() or
                // fixed constants such as 1 for bTaxPrompt, 2 for iARPriceListNameID and 4 for
                // iAgeingTermID. OUTPUT INSERTED.DCLink puts the new key in the table variable
                // that the closing SELECT reads. The update writes every non-id parameter back to
                // its column and leaves timestamps and the fixed columns untouched. @AccountLimit
                // is a bit, so Credit_Limit receives only 0 or 1 from either branch.
                return @"
CREATE Procedure [dbo].[_AS_AddUpdateCustomer]
@CustomerDCLink int,--supplier id
@AccountDescription varchar(300),
@AccountLimit bit,
@Addressee varchar(100),
@AgentID int,
@BankAccountNo varchar(100),
@Code varchar(20),
@Description varchar(300),
@EmailAddress varchar(100),
@On_Hold bit,
@Telephone varchar(100),
@Telephone2 varchar(100),
@Title varchar(100),
@Webpage varchar(100)



AS
BEGIN


DECLARE @t TABLE (
   DCLink bigint
)

Declare @CodeMaxLength varchar(50)
	IF(Len(@Code) >50)
		Begin
			Select @CodeMaxLength = (LEFT(@Code,50))
		END 
	Else 
		Begin
			Select @CodeMaxLength =@Code
		END
			

	
	--BEGIN
	IF (@CustomerDCLink =0)
		BEGIN	   
			INSERT INTO [dbo].[Client]
			(
			  [Account]
			  ,[Name]
			  ,[Title]
			  ,[Init]
			  ,[Contact_Person]
			  ,[Physical1]
			  ,[Physical2]
			  ,[Physical3]
			  ,[Physical4]
			  ,[Physical5]
			  ,[PhysicalPC]
			  ,[Addressee]
			  ,[Post1]
			  ,[Post2]
			  ,[Post3]
			  ,[Post4]
			  ,[Post5]
			  ,[PostPC]
			  ,[Delivered_To]
			  ,[Telephone]
			  ,[Telephone2]
			  ,[Fax1]
			  ,[Fax2]
			  ,[AccountTerms]
			  ,[CT]
			  ,[Tax_Number]
			  ,[Registration]
			  ,[Credit_Limit]
			  ,[RepID]
			  ,[Interest_Rate]
			  ,[Discount]
			  ,[On_Hold]
			  ,[BFOpenType]
			  ,[EMail]
			  ,[BankLink]
			  ,[BranchCode]
			  ,[BankAccNum]
			  ,[BankAccType]
			  ,[AutoDisc]
			  ,[DiscMtrxRow]
			  ,[MainAccLink]
			  ,[CashDebtor]
			  ,[DCBalance]
			  ,[CheckTerms]
			  ,[UseEmail]
			  ,[iIncidentTypeID]
			  ,[iBusTypeID]
			  ,[iBusClassID]
			  ,[iCountryID]
			  ,[iAgentID]
			  ,[dTimeStamp]
			  ,[cAccDescription]
			  ,[cWebPage]
			  ,[iClassID]
			  ,[iAreasID]
			  ,[cBankRefNr]
			  ,[iCurrencyID]
			  ,[bStatPrint]
			  ,[bStatEmail]
			  ,[cStatEmailPass]
			  ,[bForCurAcc]
			  ,[fForeignBalance]
			  ,[bTaxPrompt]
			  ,[iARPriceListNameID]
			  ,[iSettlementTermsID]
			  ,[bSourceDocPrint]
			  ,[bSourceDocEmail]
			  ,[iEUCountryID]
			  ,[iDefTaxTypeID]
			  ,[bCODAccount]
			  ,[Client_iBranchID]
			  ,[Client_dCreatedDate]
			  ,[Client_dModifiedDate]
			  ,[Client_iCreatedBranchID]
			  ,[Client_iModifiedBranchID]
			  ,[Client_iCreatedAgentID]
			  ,[Client_iModifiedAgentID]
			  ,[Client_iChangeSetID]
			  ,[iAgeingTermID]
			  ,[bElecDocAcceptance]
			  ,[iBankDetailType]
			  ,[cBankAccHolder]
			  ,[cIDNumber]
			  ,[cPassportNumber]
			  ,[bInsuranceCustomer]
			  ,[cBankCode]
			) OUTPUT INSERTED.DCLink INTO @t
				 VALUES(
					--@AccountDescription varchar(300),
					--@AccountLimit bit,
					--@Addressee varchar(100),
					--@AgentID int,
					--@BankAccountNo varchar(100),
					--@Code varchar(20),
					--@Description varchar(300),
					--@EmailAddress varchar(100),
					--@OnHold bit,
					--@Telephone varchar(100),
					--@Telephone2 varchar(100),
					--@Title varchar(100),
					--@Webpage varchar(100)

				 @Code --[Account]
				,@Description --[Name]
				,@Title --[Title]
				,'' --[Init]
				,'' --[Contact_Person]
				,'' --[Physical1]
				,'' --[Physical2]
				,'' --[Physical3]
				,'' --[Physical4]
				,'' --[Physical5]
				,'' --[PhysicalPC]
				,@Addressee --[Addressee]
				,'' --[Post1]
				,'' --[Post2]
				,'' --[Post3]
				,'' --[Post4]
				,'' --[Post5]
				,'' --[PostPC]
				,'' --[Delivered_To]
				,@Telephone --[Telephone]
				,@Telephone2 --[Telephone2]
				,'' --[Fax1]
				,'' --[Fax2]
				,0 --[AccountTerms]
				,0 --[CT]
				,'' --[Tax_Number]
				,'' --[Registration]
				,@AccountLimit --[Credit_Limit]
				,0 --[RepID]
				,0 --[Interest_Rate]
				,0 --[Discount]
				,@On_Hold --[On_Hold]
				,0 --[BFOpenType]
				,@EmailAddress --[EMail]
				,0 --[BankLink]
				,'' --[BranchCode]
				,@BankAccountNo --[BankAccNum]
				,'' --[BankAccType]
				,0 --[AutoDisc]
				,0 --[DiscMtrxRow]
				,0 --[MainAccLink]
				,0 --[CashDebtor]
				,0 --[DCBalance]
				,0 --[CheckTerms]
				,0 --[UseEmail]
				,0 --[iIncidentTypeID]
				,0 --[iBusTypeID]
				,0 --[iBusClassID]
				,0 --[iCountryID]
				,@AgentID --[iAgentID]
				,GETDATE() --[dTimeStamp]
				,@AccountDescription --[cAccDescription]
				,@Webpage --[cWebPage]
				,0 --[iClassID]
				,0 --[iAreasID]
				,'' --[cBankRefNr]
				,0 --[iCurrencyID]
				,1 --[bStatPrint]
				,'' --[bStatEmail]
				,'' --[cStatEmailPass]
				,0 --[bForCurAcc]
				,0 --[fForeignBalance]
				,1 --[bTaxPrompt]
				,2 --[iARPriceListNameID]
				,0 --[iSettlementTermsID]
				,0 --[bSourceDocPrint]
				,0 --[bSourceDocEmail]
				,0 --[iEUCountryID]
				,0 --[iDefTaxTypeID]
				,0 --[bCODAccount]
				,0 --[Client_iBranchID]
				,GETDATE() --[Client_dCreatedDate]
				,GETDATE() --[Client_dModifiedDate]
				,0 --[Client_iCreatedBranchID]
				,0 --[Client_iModifiedBranchID]
				,0 --[Client_iCreatedAgentID]
				,0 --[Client_iModifiedAgentID]
				,1 --[Client_iChangeSetID]
				,4 --[iAgeingTermID]
				,0 --[bElecDocAcceptance]
				,NULL --[iBankDetailType]
				,NULL --[cBankAccHolder]
				,'' --[cIDNumber]
				,'' --[cPassportNumber]
				,0 --[bInsuranceCustomer]
				,NULL --[cBankCode]
				)
		END --INSERT
		IF (@CustomerDCLink >0)
			BEGIN
								--@AccountDescription varchar(300),
					--@AccountLimit bit,
					--@Addressee varchar(100),
					--@AgentID int,
					--@BankAccountNo varchar(100),
					--@Code varchar(20),
					--@Description varchar(300),
					--@EmailAddress varchar(100),
					--@On_Hold bit,
					--@Telephone varchar(100),
					--@Telephone2 varchar(100),
					--@Title varchar(100),
					--@Webpage varchar(100)


				 UPDATE Client 
					SET 
						cAccDescription = @AccountDescription,
						Credit_Limit = @AccountLimit,
						On_Hold = @On_Hold,
						Addressee = @Addressee,
						iAgentID = @AgentID,
						BankAccNum = @BankAccountNo,
						Account = @Code,
						Name = @Description,
						EMail = @EmailAddress,
						Telephone = @Telephone,
						Telephone2 = @Telephone2,
						Title = @Title,
						cWebpage = @Webpage
					WHERE DCLink = @CustomerDCLink
			END -- UPDATE
SELECT TOP(1) DClink FROM @t
END;";
            }
        }

        /// <summary>
        /// Script for an upsert on _rtblPeople keyed by idPeople, following the same convention: 0
        /// inserts, a positive id updates and a negative id does nothing. Only _rtblPeople is
        /// written; no row goes to _rtblPeopleLinks, which the _AS_PeopleLink view joins in.
        /// </summary>
        internal virtual string contactPersonAddStoredProcedure
        {
            get
            {
                // On insert, the fifteen personal fields come from parameters. cComments is an
                // empty string, the department and designation ids are 0, and the three timestamp
                // columns get GETDATE(). The branch and agent ids are 0 and the change-set id is
                // 1. OUTPUT INSERTED.idPeople records the new key for the closing SELECT. The
                // update overwrites the same fifteen fields and does not touch the timestamp or
                // audit columns, so this branch leaves dPeopleTimeStamp and the modified date
                // unchanged.
                return @"
CREATE Procedure [dbo].[_AS_AddUpdateContactPerson]
@idPeople bigint,
@cAddress varchar(240),
@dBirthDate DateTime,
@cDescription varchar(50),
@cEmail varchar(60),
@cTelFax varchar(20),
@cFirstName varchar(30),
@cDisplayName varchar(60),
@cInitials varchar(5),
@cLastName varchar(30),
@cPostalAddress varchar(240),
@cTelHome varchar(20),
@cTelMobile varchar(20),
@cTelWork varchar(20),
@cTitle varchar(6),
@cWebPage varchar(50)



AS
BEGIN


DECLARE @t TABLE (
   idPeople bigint
)
			

	
	--BEGIN
	IF (@idPeople =0)
		BEGIn
			INSERT INTO [_rtblPeople]
			(
		  [cFirstName],
		  [cInitials],
		  [cLastName],
		  [cDisplayName],
		  [cTitle],
		  [cDescription],
		  [cTelWork],
		  [cTelFax],
		  [cTelMobile],
		  [cTelHome],
		  [cEmail],
		  [cWebPage],
		  [cComments],
		  [cAddress],
		  [cPostalAddress],
		  [iBusDeptID],
		  [iBusDesigID],
		  [dBirthDate],
		  [dPeopleTimeStamp],
		  [_rtblPeople_iBranchID],
		  [_rtblPeople_dCreatedDate],
		  [_rtblPeople_dModifiedDate],
		  [_rtblPeople_iCreatedBranchID],
		  [_rtblPeople_iModifiedBranchID],
		  [_rtblPeople_iCreatedAgentID],
		  [_rtblPeople_iModifiedAgentID],
		  [_rtblPeople_iChangeSetID]
			) OUTPUT INSERTED.idPeople INTO @t
				 VALUES(
					@cFirstName, --[cFirstName]
					@cInitials, --[cInitials]
					@cLastName , --[cLastName]
					@cDisplayName, --[cDisplayName]
					@cTitle, --[cTitle]
					@cDescription , --[cDescription]
					@cTelWork , --[cTelWork]
					@cTelFax , --[cTelFax]
					@cTelMobile , --[cTelMobile]
					@cTelHome , --[cTelHome]
					@cEmail , --[cEmail]
					@cWebPage , --[cWebPage]
					'' , --[cComments]
					@cAddress , --[cAddress]
					@cPostalAddress , --[cPostalAddress]
					0 , --[iBusDeptID]
					0 , --[iBusDesigID]
					@dBirthDate , --[dBirthDate]
					GETDATE() , --[dPeopleTimeStamp]
					0 , --[_rtblPeople_iBranchID]
					GETDATE() , --[_rtblPeople_dCreatedDate]
					GETDATE() , --[_rtblPeople_dModifiedDate]
					0 , --[_rtblPeople_iCreatedBranchID]
					0 , --[_rtblPeople_iModifiedBranchID]
					0 , --[_rtblPeople_iCreatedAgentID]
					0 , --[_rtblPeople_iModifiedAgentID]
					1  --[_rtblPeople_iChangeSetID]
				)
		END --INSERT
		IF (@idPeople >0)
			BEGIN
					-- @idPeople bigint,
					-- @cAddress varchar(240),
					-- @dBirthDate DateTime,
					-- @cDescription varchar(50),
					-- @cEmail varchar(60),
					-- @cTelFax varchar(20),
					-- @cFirstName varchar(30),
					-- @cDisplayName varchar(60),
					-- @cInitials varchar(5),
					-- @cLastName varchar(30),
					-- @cPostalAddress varchar(240),
					-- @cTelHome varchar(20),
					-- @cTelMobile varchar(20),
					-- @cTelWork varchar(20),
					-- @cTitle varchar(6),
					-- @cWebPage varchar(50)


				 UPDATE _rtblPeople 
					SET 
			  cAddress = @cAddress,
			  dBirthDate = @dBirthDate,
			  cDescription = @cDescription,
			  cEmail = @cEmail,
			  cTelFax = @cTelFax,
			  cFirstName = @cFirstName,
			  cDisplayName = @cDisplayName,
			  cInitials = @cInitials,
			  cLastName = @cLastName,
			  cPostalAddress = @cPostalAddress,
			  cTelHome = @cTelHome,
			  cTelMobile = @cTelMobile,
			  cTelWork = @cTelWork,
			  cTitle = @cTitle,
			  cWebPage = @cWebPage
					WHERE idPeople = @idPeople
			END -- UPDATE
SELECT TOP(1) idPeople FROM @t
END;
";
            }
        }

        /// <summary>
        /// Script for a currency upsert keyed by currency code rather than by id; it returns the
        /// matching or new CurrencyLink. The lookup is a scalar subquery, so it relies on each
        /// CurrencyCode matching at most one row, and more than one match raises an error.
        /// </summary>
        internal virtual string addUpdateCurrencyStoredProcedure
        {
            get
            {
                // A missing code yields NULL, which COALESCE turns into 0 to select the insert
                // branch. That branch adds the Currency row, reads its CurrencyLink back by code,
                // and writes one CurrencyHist row with the given date, buy rate and sell rate. For
                // an existing code, only Description and cCurrencySymbol change and the rates are
                // not written. For example, a first call for a new code creates both rows and
                // returns the new link. A later call with other rates updates only the description
                // and symbol and returns the same link.
                return @"
CREATE Procedure [dbo].[_as_AddUpdateCurrency]
@CurrencyCode varchar(4),
@Description	varchar(max),
@cCurrencySymbol varchar(3),
@BuyRate	float,
@SellRate	float,
@FxDate	Date
AS
BEGIN
	Declare @CurrencyID int
	select @CurrencyID = (Select CurrencyLink from Currency where CurrencyCode = @CurrencyCode)
	--print Coalesce(@CurrencyID,0)
	
	IF (Coalesce(@CurrencyID,0) = 0)
		BEGIN
			insert into Currency (CurrencyCode,Description,cCurrencySymbol) Values (@CurrencyCode,@Description,@cCurrencySymbol)
			-- Easy solution:
				Select @CurrencyID = (Select CurrencyLink from Currency where CurrencyCode = @CurrencyCode)				
			insert into CurrencyHist (iCurrencyID,dRateDate,fBuyRate,fSellRate) Values (@CurrencyID,@FxDate,@BuyRate,@SellRate)
		END
	Else
		BEGIN
			update Currency set Description =@Description,cCurrencySymbol=@cCurrencySymbol Where CurrencyCode = @CurrencyCode
		END
	SELECT @CurrencyID
END
";
            }
        }

        /// <summary>
        /// Script for an upsert on CurrencyHist keyed by currency id plus rate date; it returns
        /// idCurrencyHist.
        /// </summary>
        internal virtual string addUpdateCurrencyHistStoredProcedure
        {
            get
            {
                // The date first goes through dbo._efnRemoveTimeFromDateTime, and that result is
                // used both to find an existing row and as the stored value, so the lookup and the
                // write agree on the same form of the date. No match (NULL, coalesced to 0)
                // inserts and takes the key from SCOPE_IDENTITY(), which ignores identities
                // generated by triggers. A match overwrites the rates on that row. SET NOCOUNT ON
                // suppresses row-count messages so the final SELECT is the result clients read.
                // Two rows with the same currency and date would make the scalar lookup fail.
                return @"
CREATE PROCEDURE [dbo].[_as_AddUpdateCurrencyHist] 
	-- Add the parameters for the stored procedure here
	@iCurrencyID int,
	@dRateDate datetime,
	@fBuyRate float,
	@fSellRate float
AS
BEGIN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

    -- Insert statements for procedure here
	DECLARE @idCurrencyHist int
	SELECT @dRateDate = dbo._efnRemoveTimeFromDateTime(@dRateDate)
	SELECT @idCurrencyHist = (SELECT idCurrencyHist FROM CurrencyHist WHERE iCurrencyID = @iCurrencyID AND dRateDate = @dRateDate)

	IF (COALESCE(@idCurrencyHist, 0) = 0)
		BEGIN
			INSERT INTO CurrencyHist (iCurrencyID ,dRateDate, fBuyRate, fSellRate) VALUES (@iCurrencyID, @dRateDate, @fBuyRate, @fSellRate)
			SELECT @idCurrencyHist = SCOPE_IDENTITY()
		END
	ELSE
		BEGIN
			UPDATE CurrencyHist SET dRateDate = @dRateDate, fBuyRate = @fBuyRate, fSellRate = @fSellRate WHERE idCurrencyHist = @idCurrencyHist
		END
	SELECT @idCurrencyHist
END
";
            }
        }

        internal virtual string addUpdateInvNumStoredProcedure
        {
            get
            {
                // A positive @AutoIndex updates every listed column of that row; zero, negative or
                // NULL falls to ELSE and inserts, since a comparison with NULL is never true.
                // @@ERROR is read straight after each write because the next statement resets it.
                // A nonzero value jumps to AbortTran, which rolls back, raises that code with
                // severity 16 and returns 0. On success the script commits, and ISNULL(@AutoIndex,
                // 0) <= 0 picks the result: an AutoIndex of 0 or NULL returns the new identity,
                // while an AutoIndex of 42 returns 42.
                return @"
CREATE PROCEDURE [dbo].[_as_AddUpdateInvNum]
	@AutoIndex int,
	@DocType int,
	@DocVersion int,
	@DocState int,
	@DocFlag int,
	@OrigDocID int,
	@InvNumber varchar(50),
	@GrvNumber varchar(50),
	@GrvID int,
	@AccountID int,
	@Description varchar(40),
	@InvDate smalldatetime,
	@OrderDate smalldatetime,
	@DueDate smalldatetime,
	@DeliveryDate smalldatetime,
	@TaxInclusive bit,
	@Email_Sent int,
	@Address1 varchar(40),
	@Address2 varchar(40),
	@Address3 varchar(40),
	@Address4 varchar(40),
	@Address5 varchar(40),
	@Address6 varchar(40),
	@PAddress1 varchar(40),
	@PAddress2 varchar(40),
	@PAddress3 varchar(40),
	@PAddress4 varchar(40),
	@PAddress5 varchar(40),
	@PAddress6 varchar(40),
	@DelMethodID int,
	@DocRepID int,
	@OrderNum varchar(50),
	@DeliveryNote varchar(50),
	@InvDisc float,
	@InvDiscReasonID int,
	@Message1 varchar(255),
	@Message2 varchar(255),
	@Message3 varchar(255),
	@ProjectID int,
	@TillID int,
	@POSAmntTendered float,
	@POSChange float,
	@GrvSplitFixedCost bit,
	@GrvSplitFixedAmnt float,
	@OrderStatusID int,
	@OrderPriorityID int,
	@ExtOrderNum varchar(50),
	@ForeignCurrencyID int,
	@InvDiscAmnt float,
	@InvDiscAmntEx float,
	@InvTotExclDEx float,
	@InvTotTaxDEx float,
	@InvTotInclDEx float,
	@InvTotExcl float,
	@InvTotTax float,
	@InvTotIncl float,
	@OrdDiscAmnt float,
	@OrdDiscAmntEx float,
	@OrdTotExclDEx float,
	@OrdTotTaxDEx float,
	@OrdTotInclDEx float,
	@OrdTotExcl float,
	@OrdTotTax float,
	@OrdTotIncl float,
	@bUseFixedPrices bit,
	@iDocPrinted int,
	@iINVNUMAgentID int,
	@fExchangeRate float,
	@fGrvSplitFixedAmntForeign float,
	@fInvDiscAmntForeign float,
	@fInvDiscAmntExForeign float,
	@fInvTotExclDExForeign float,
	@fInvTotTaxDExForeign float,
	@fInvTotInclDExForeign float,
	@fInvTotExclForeign float,
	@fInvTotTaxForeign float,
	@fInvTotInclForeign float,
	@fOrdDiscAmntForeign float,
	@fOrdDiscAmntExForeign float,
	@fOrdTotExclDExForeign float,
	@fOrdTotTaxDExForeign float,
	@fOrdTotInclDExForeign float,
	@fOrdTotExclForeign float,
	@fOrdTotTaxForeign float,
	@fOrdTotInclForeign float,
	@cTaxNumber varchar(50),
	@cAccountName varchar(50),
	@iProspectID int,
	@iOpportunityID int,
	@InvTotRounding float,
	@OrdTotRounding float,
	@fInvTotForeignRounding float,
	@fOrdTotForeignRounding float,
	@bInvRounding bit,
	@iInvSettlementTermsID int,
	@cSettlementTermInvMsg varchar(255),
	@iOrderCancelReasonID int,
	@iLinkedDocID int,
	@bLinkedTemplate bit,
	@InvTotInclExRounding float,
	@OrdTotInclExRounding float,
	@fInvTotInclForeignExRounding float,
	@fOrdTotInclForeignExRounding float,
	@iEUNoTCID int,
	@iPOAuthStatus int,
	@iPOIncidentID int,
	@iSupervisorID int,
	@iMergedDocID int,
	@iDocEmailed int,
	@fDepositAmountForeign float,
	@fRefundAmount float,
	@bTaxPerLine bit,
	@fDepositAmountTotal float,
	@fDepositAmountUnallocated float,
	@fDepositAmountNew float,
	@fDepositAmountTotalForeign float,
	@fDepositAmountUnallocatedForeign float,
	@fRefundAmountForeign float,
	@KeepAsideCollectionDate smalldatetime,
	@KeepAsideExpiryDate smalldatetime,
	@cContact varchar(50),
	@cTelephone varchar(25),
	@cFax varchar(25),
	@cEmail varchar(60),
	@cCellular varchar(25),
	@imgOrderSignature varbinary(max),
	@iInsuranceState int,
	@cAuthorisedBy varchar(50),
	@cClaimNumber varchar(40),
	@cPolicyNumber varchar(40),
	@dIncidentDate datetime,
	@cExcessAccName varchar(50),
	@cExcessAccCont1 varchar(50),
	@cExcessAccCont2 varchar(50),
	@fExcessAmt float,
	@fExcessPct float,
	@fExcessExclusive float,
	@fExcessTax float,
	@fExcessInclusive float,
	@fAddChargeExclusive float,
	@fAddChargeTax float,
	@fAddChargeInclusive float,
	@fAddChargeExclusiveForeign float,
	@fAddChargeTaxForeign float,
	@fAddChargeInclusiveForeign float,
	@fOrdAddChargeExclusive float,
	@fOrdAddChargeTax float,
	@fOrdAddChargeInclusive float,
	@fOrdAddChargeExclusiveForeign float,
	@fOrdAddChargeTaxForeign float,
	@fOrdAddChargeInclusiveForeign float,
	@iInvoiceSplitDocID bigint,
	@cGIVNumber varchar(50),
	@bIsDCOrder bit,
	@iDCBranchID int,
	@iSalesBranchID int
AS
BEGIN TRAN
	-- SET NOCOUNT ON added to prevent extra result sets from
	-- interfering with SELECT statements.
	SET NOCOUNT ON;

    DECLARE @SPError int

	IF (@AutoIndex > 0) BEGIN
		UPDATE InvNum
		SET
			 DocType								= @DocType
			,DocVersion								= @DocVersion
			,DocState								= @DocState
			,DocFlag								= @DocFlag
			,OrigDocID								= @OrigDocID
			,InvNumber								= @InvNumber
			,GrvNumber								= @GrvNumber
			,GrvID									= @GrvID
			,AccountID								= @AccountID
			,Description							= @Description
			,InvDate								= @InvDate
			,OrderDate								= @OrderDate
			,DueDate								= @DueDate
			,DeliveryDate							= @DeliveryDate
			,TaxInclusive							= @TaxInclusive
			,Email_Sent								= @Email_Sent
			,Address1								= @Address1
			,Address2								= @Address2
			,Address3								= @Address3
			,Address4								= @Address4
			,Address5								= @Address5
			,Address6								= @Address6
			,PAddress1								= @PAddress1
			,PAddress2								= @PAddress2
			,PAddress3								= @PAddress3
			,PAddress4								= @PAddress4
			,PAddress5								= @PAddress5
			,PAddress6								= @PAddress6
			,DelMethodID							= @DelMethodID
			,DocRepID								= @DocRepID
			,OrderNum								= @OrderNum
			,DeliveryNote							= @DeliveryNote
			,InvDisc								= @InvDisc
			,InvDiscReasonID						= @InvDiscReasonID
			,Message1								= @Message1
			,Message2								= @Message2
			,Message3								= @Message3
			,ProjectID								= @ProjectID
			,TillID									= @TillID
			,POSAmntTendered						= @POSAmntTendered
			,POSChange								= @POSChange
			,GrvSplitFixedCost						= @GrvSplitFixedCost
			,GrvSplitFixedAmnt						= @GrvSplitFixedAmnt
			,OrderStatusID							= @OrderStatusID
			,OrderPriorityID						= @OrderPriorityID
			,ExtOrderNum							= @ExtOrderNum
			,ForeignCurrencyID						= @ForeignCurrencyID
			,InvDiscAmnt							= @InvDiscAmnt
			,InvDiscAmntEx							= @InvDiscAmntEx
			,InvTotExclDEx							= @InvTotExclDEx
			,InvTotTaxDEx							= @InvTotTaxDEx
			,InvTotInclDEx							= @InvTotInclDEx
			,InvTotExcl								= @InvTotExcl
			,InvTotTax								= @InvTotTax
			,InvTotIncl								= @InvTotIncl
			,OrdDiscAmnt							= @OrdDiscAmnt
			,OrdDiscAmntEx							= @OrdDiscAmntEx
			,OrdTotExclDEx							= @OrdTotExclDEx
			,OrdTotTaxDEx							= @OrdTotTaxDEx
			,OrdTotInclDEx							= @OrdTotInclDEx
			,OrdTotExcl								= @OrdTotExcl
			,OrdTotTax								= @OrdTotTax
			,OrdTotIncl								= @OrdTotIncl
			,bUseFixedPrices						= @bUseFixedPrices
			,iDocPrinted							= @iDocPrinted
			,iINVNUMAgentID							= @iINVNUMAgentID
			,fExchangeRate							= @fExchangeRate
			,fGrvSplitFixedAmntForeign				= @fGrvSplitFixedAmntForeign
			,fInvDiscAmntForeign					= @fInvDiscAmntForeign
			,fInvDiscAmntExForeign					= @fInvDiscAmntExForeign
			,fInvTotExclDExForeign					= @fInvTotExclDExForeign
			,fInvTotTaxDExForeign					= @fInvTotTaxDExForeign
			,fInvTotInclDExForeign					= @fInvTotInclDExForeign
			,fInvTotExclForeign						= @fInvTotExclForeign
			,fInvTotTaxForeign						= @fInvTotTaxForeign
			,fInvTotInclForeign						= @fInvTotInclForeign
			,fOrdDiscAmntForeign					= @fOrdDiscAmntForeign
			,fOrdDiscAmntExForeign					= @fOrdDiscAmntExForeign
			,fOrdTotExclDExForeign					= @fOrdTotExclDExForeign
			,fOrdTotTaxDExForeign					= @fOrdTotTaxDExForeign
			,fOrdTotInclDExForeign					= @fOrdTotInclDExForeign
			,fOrdTotExclForeign						= @fOrdTotExclForeign
			,fOrdTotTaxForeign						= @fOrdTotTaxForeign
			,fOrdTotInclForeign						= @fOrdTotInclForeign
			,cTaxNumber								= @cTaxNumber
			,cAccountName							= @cAccountName
			,iProspectID							= @iProspectID
			,iOpportunityID							= @iOpportunityID
			,InvTotRounding							= @InvTotRounding
			,OrdTotRounding							= @OrdTotRounding
			,fInvTotForeignRounding					= @fInvTotForeignRounding
			,fOrdTotForeignRounding					= @fOrdTotForeignRounding
			,bInvRounding							= @bInvRounding
			,iInvSettlementTermsID					= @iInvSettlementTermsID
			,cSettlementTermInvMsg					= @cSettlementTermInvMsg
			,iOrderCancelReasonID					= @iOrderCancelReasonID
			,iLinkedDocID							= @iLinkedDocID
			,bLinkedTemplate						= @bLinkedTemplate
			,InvTotInclExRounding					= @InvTotInclExRounding
			,OrdTotInclExRounding					= @OrdTotInclExRounding
			,fInvTotInclForeignExRounding			= @fInvTotInclForeignExRounding
			,fOrdTotInclForeignExRounding			= @fOrdTotInclForeignExRounding
			,iEUNoTCID								= @iEUNoTCID
			,iPOAuthStatus							= @iPOAuthStatus
			,iPOIncidentID							= @iPOIncidentID
			,iSupervisorID							= @iSupervisorID
			,iMergedDocID							= @iMergedDocID
			,iDocEmailed							= @iDocEmailed
			,fDepositAmountForeign					= @fDepositAmountForeign
			,fRefundAmount							= @fRefundAmount
			,bTaxPerLine							= @bTaxPerLine
			,fDepositAmountTotal					= @fDepositAmountTotal
			,fDepositAmountUnallocated				= @fDepositAmountUnallocated
			,fDepositAmountNew						= @fDepositAmountNew
			,fDepositAmountTotalForeign				= @fDepositAmountTotalForeign
			,fDepositAmountUnallocatedForeign		= @fDepositAmountUnallocatedForeign
			,fRefundAmountForeign					= @fRefundAmountForeign
			,KeepAsideCollectionDate				= @KeepAsideCollectionDate
			,KeepAsideExpiryDate					= @KeepAsideExpiryDate
			,cContact								= @cContact
			,cTelephone								= @cTelephone
			,cFax									= @cFax
			,cEmail									= @cEmail
			,cCellular								= @cCellular
			,imgOrderSignature						= @imgOrderSignature
			,iInsuranceState						= @iInsuranceState
			,cAuthorisedBy							= @cAuthorisedBy
			,cClaimNumber							= @cClaimNumber
			,cPolicyNumber							= @cPolicyNumber
			,dIncidentDate							= @dIncidentDate
			,cExcessAccName							= @cExcessAccName
			,cExcessAccCont1						= @cExcessAccCont1
			,cExcessAccCont2						= @cExcessAccCont2
			,fExcessAmt								= @fExcessAmt
			,fExcessPct								= @fExcessPct
			,fExcessExclusive						= @fExcessExclusive
			,fExcessTax								= @fExcessTax
			,fExcessInclusive						= @fExcessInclusive
			,fAddChargeExclusive					= @fAddChargeExclusive
			,fAddChargeTax							= @fAddChargeTax
			,fAddChargeInclusive					= @fAddChargeInclusive
			,fAddChargeExclusiveForeign				= @fAddChargeExclusiveForeign
			,fAddChargeTaxForeign					= @fAddChargeTaxForeign
			,fAddChargeInclusiveForeign				= @fAddChargeInclusiveForeign
			,fOrdAddChargeExclusive					= @fOrdAddChargeExclusive
			,fOrdAddChargeTax						= @fOrdAddChargeTax
			,fOrdAddChargeInclusive					= @fOrdAddChargeInclusive
			,fOrdAddChargeExclusiveForeign			= @fOrdAddChargeExclusiveForeign
			,fOrdAddChargeTaxForeign				= @fOrdAddChargeTaxForeign
			,fOrdAddChargeInclusiveForeign			= @fOrdAddChargeInclusiveForeign
			,iInvoiceSplitDocID						= @iInvoiceSplitDocID
			,cGIVNumber								= @cGIVNumber
			,bIsDCOrder								= @bIsDCOrder
			,iDCBranchID							= @iDCBranchID
			,iSalesBranchID							= @iSalesBranchID
		WHERE AutoIndex = @AutoIndex
		SET @SPError = @@ERROR
		IF @SPError <> 0 GOTO AbortTran
	END
	ELSE BEGIN
		INSERT INTO InvNum
			(
				 DocType						
				,DocVersion						
				,DocState						
				,DocFlag						
				,OrigDocID						
				,InvNumber						
				,GrvNumber						
				,GrvID							
				,AccountID						
				,Description					
				,InvDate						
				,OrderDate						
				,DueDate						
				,DeliveryDate					
				,TaxInclusive					
				,Email_Sent						
				,Address1						
				,Address2						
				,Address3						
				,Address4						
				,Address5						
				,Address6						
				,PAddress1						
				,PAddress2						
				,PAddress3						
				,PAddress4						
				,PAddress5						
				,PAddress6						
				,DelMethodID					
				,DocRepID						
				,OrderNum						
				,DeliveryNote					
				,InvDisc						
				,InvDiscReasonID				
				,Message1						
				,Message2						
				,Message3						
				,ProjectID						
				,TillID							
				,POSAmntTendered				
				,POSChange						
				,GrvSplitFixedCost				
				,GrvSplitFixedAmnt				
				,OrderStatusID					
				,OrderPriorityID				
				,ExtOrderNum					
				,ForeignCurrencyID				
				,InvDiscAmnt					
				,InvDiscAmntEx					
				,InvTotExclDEx					
				,InvTotTaxDEx					
				,InvTotInclDEx					
				,InvTotExcl						
				,InvTotTax						
				,InvTotIncl						
				,OrdDiscAmnt					
				,OrdDiscAmntEx					
				,OrdTotExclDEx					
				,OrdTotTaxDEx					
				,OrdTotInclDEx					
				,OrdTotExcl						
				,OrdTotTax						
				,OrdTotIncl						
				,bUseFixedPrices				
				,iDocPrinted					
				,iINVNUMAgentID					
				,fExchangeRate					
				,fGrvSplitFixedAmntForeign		
				,fInvDiscAmntForeign			
				,fInvDiscAmntExForeign			
				,fInvTotExclDExForeign			
				,fInvTotTaxDExForeign			
				,fInvTotInclDExForeign			
				,fInvTotExclForeign				
				,fInvTotTaxForeign				
				,fInvTotInclForeign				
				,fOrdDiscAmntForeign			
				,fOrdDiscAmntExForeign			
				,fOrdTotExclDExForeign			
				,fOrdTotTaxDExForeign			
				,fOrdTotInclDExForeign			
				,fOrdTotExclForeign				
				,fOrdTotTaxForeign				
				,fOrdTotInclForeign				
				,cTaxNumber						
				,cAccountName					
				,iProspectID					
				,iOpportunityID					
				,InvTotRounding					
				,OrdTotRounding					
				,fInvTotForeignRounding			
				,fOrdTotForeignRounding			
				,bInvRounding					
				,iInvSettlementTermsID			
				,cSettlementTermInvMsg			
				,iOrderCancelReasonID			
				,iLinkedDocID					
				,bLinkedTemplate				
				,InvTotInclExRounding			
				,OrdTotInclExRounding			
				,fInvTotInclForeignExRounding	
				,fOrdTotInclForeignExRounding	
				,iEUNoTCID						
				,iPOAuthStatus					
				,iPOIncidentID					
				,iSupervisorID					
				,iMergedDocID
				,iDocEmailed					
				,fDepositAmountForeign			
				,fRefundAmount					
				,bTaxPerLine					
				,fDepositAmountTotal			
				,fDepositAmountUnallocated		
				,fDepositAmountNew				
				,fDepositAmountTotalForeign		
				,fDepositAmountUnallocatedForeign	
				,fRefundAmountForeign			
				,KeepAsideCollectionDate		
				,KeepAsideExpiryDate			
				,cContact						
				,cTelephone						
				,cFax							
				,cEmail							
				,cCellular						
				,imgOrderSignature				
				,iInsuranceState				
				,cAuthorisedBy					
				,cClaimNumber					
				,cPolicyNumber					
				,dIncidentDate					
				,cExcessAccName					
				,cExcessAccCont1				
				,cExcessAccCont2				
				,fExcessAmt						
				,fExcessPct						
				,fExcessExclusive				
				,fExcessTax						
				,fExcessInclusive				
				,fAddChargeExclusive			
				,fAddChargeTax					
				,fAddChargeInclusive			
				,fAddChargeExclusiveForeign		
				,fAddChargeTaxForeign			
				,fAddChargeInclusiveForeign		
				,fOrdAddChargeExclusive			
				,fOrdAddChargeTax				
				,fOrdAddChargeInclusive			
				,fOrdAddChargeExclusiveForeign	
				,fOrdAddChargeTaxForeign		
				,fOrdAddChargeInclusiveForeign	
				,iInvoiceSplitDocID				
				,cGIVNumber						
				,bIsDCOrder					
				,iDCBranchID					
				,iSalesBranchID					
			)
		VALUES
			(
				 @DocType
				,@DocVersion
				,@DocState
				,@DocFlag
				,@OrigDocID
				,@InvNumber
				,@GrvNumber
				,@GrvID
				,@AccountID
				,@Description
				,@InvDate
				,@OrderDate
				,@DueDate
				,@DeliveryDate
				,@TaxInclusive
				,@Email_Sent
				,@Address1
				,@Address2
				,@Address3
				,@Address4
				,@Address5
				,@Address6
				,@PAddress1
				,@PAddress2
				,@PAddress3
				,@PAddress4
				,@PAddress5
				,@PAddress6
				,@DelMethodID
				,@DocRepID
				,@OrderNum
				,@DeliveryNote
				,@InvDisc
				,@InvDiscReasonID
				,@Message1
				,@Message2
				,@Message3
				,@ProjectID
				,@TillID
				,@POSAmntTendered
				,@POSChange
				,@GrvSplitFixedCost
				,@GrvSplitFixedAmnt
				,@OrderStatusID
				,@OrderPriorityID
				,@ExtOrderNum
				,@ForeignCurrencyID
				,@InvDiscAmnt
				,@InvDiscAmntEx
				,@InvTotExclDEx
				,@InvTotTaxDEx
				,@InvTotInclDEx
				,@InvTotExcl
				,@InvTotTax
				,@InvTotIncl
				,@OrdDiscAmnt
				,@OrdDiscAmntEx
				,@OrdTotExclDEx
				,@OrdTotTaxDEx
				,@OrdTotInclDEx
				,@OrdTotExcl
				,@OrdTotTax
				,@OrdTotIncl
				,@bUseFixedPrices
				,@iDocPrinted
				,@iINVNUMAgentID
				,@fExchangeRate
				,@fGrvSplitFixedAmntForeign
				,@fInvDiscAmntForeign
				,@fInvDiscAmntExForeign
				,@fInvTotExclDExForeign
				,@fInvTotTaxDExForeign
				,@fInvTotInclDExForeign
				,@fInvTotExclForeign
				,@fInvTotTaxForeign
				,@fInvTotInclForeign
				,@fOrdDiscAmntForeign
				,@fOrdDiscAmntExForeign
				,@fOrdTotExclDExForeign
				,@fOrdTotTaxDExForeign
				,@fOrdTotInclDExForeign
				,@fOrdTotExclForeign
				,@fOrdTotTaxForeign
				,@fOrdTotInclForeign
				,@cTaxNumber
				,@cAccountName
				,@iProspectID
				,@iOpportunityID
				,@InvTotRounding
				,@OrdTotRounding
				,@fInvTotForeignRounding
				,@fOrdTotForeignRounding
				,@bInvRounding
				,@iInvSettlementTermsID
				,@cSettlementTermInvMsg
				,@iOrderCancelReasonID
				,@iLinkedDocID
				,@bLinkedTemplate
				,@InvTotInclExRounding
				,@OrdTotInclExRounding
				,@fInvTotInclForeignExRounding
				,@fOrdTotInclForeignExRounding
				,@iEUNoTCID
				,@iPOAuthStatus
				,@iPOIncidentID
				,@iSupervisorID
				,@iMergedDocID
				,@iDocEmailed
				,@fDepositAmountForeign
				,@fRefundAmount
				,@bTaxPerLine
				,@fDepositAmountTotal
				,@fDepositAmountUnallocated
				,@fDepositAmountNew
				,@fDepositAmountTotalForeign
				,@fDepositAmountUnallocatedForeign
				,@fRefundAmountForeign
				,@KeepAsideCollectionDate
				,@KeepAsideExpiryDate
				,@cContact
				,@cTelephone
				,@cFax
				,@cEmail
				,@cCellular
				,@imgOrderSignature
				,@iInsuranceState
				,@cAuthorisedBy
				,@cClaimNumber
				,@cPolicyNumber
				,@dIncidentDate
				,@cExcessAccName
				,@cExcessAccCont1
				,@cExcessAccCont2
				,@fExcessAmt
				,@fExcessPct
				,@fExcessExclusive
				,@fExcessTax
				,@fExcessInclusive
				,@fAddChargeExclusive
				,@fAddChargeTax
				,@fAddChargeInclusive
				,@fAddChargeExclusiveForeign
				,@fAddChargeTaxForeign
				,@fAddChargeInclusiveForeign
				,@fOrdAddChargeExclusive
				,@fOrdAddChargeTax
				,@fOrdAddChargeInclusive
				,@fOrdAddChargeExclusiveForeign
				,@fOrdAddChargeTaxForeign
				,@fOrdAddChargeInclusiveForeign
				,@iInvoiceSplitDocID
				,@cGIVNumber
				,@bIsDCOrder
				,@iDCBranchID
				,@iSalesBranchID
			)
		SET @SPError = @@ERROR
		IF @SPError <> 0 GOTO AbortTran
		DECLARE @NewIdentity int
		SET @NewIdentity = SCOPE_IDENTITY()
	END
	GOTO CommitTran

	AbortTran:
		ROLLBACK TRAN
		RAISERROR(@SPError, 16, 1)
		RETURN 0
	CommitTran:
		COMMIT TRAN
		IF (ISNULL(@AutoIndex, 0) <= 0)
			SELECT @NewIdentity
		ELSE
			SELECT @AutoIndex
";
            }
        }

        /// <summary>
        /// Script for the delivery-address upsert. An id of 0 creates an address, plus its address
        /// code when needed; a positive id updates an existing address and may rename its code.
        /// </summary>
        internal virtual string AddDeliveryAddressStoredProcedure
        {
            get
            {
                // The insert branch first resolves the address code. If no _etblDelAddressCode row
                // has the code, one is created with the code as its description; otherwise an
                // existing row's key is copied in, so @tDac holds one id either way. That id
                // becomes iDelAddressCodeID of the new _etblDelAddress row, whose module, default,
                // rep, tax-option, delivery-method, branch, agent and change-set values are 0 and
                // whose timestamps are GETDATE(). The new key goes to @tDa for the closing SELECT.
                // On update, the code is renamed only when the linked code differs; a NULL code
                // from the LEFT JOIN makes <> unknown, so no rename happens.
                return @"
				CREATE Procedure [dbo].[_AS_AddUpdateDeliveryAddress]
				@deliveryAddressId int,
				@deliveryAddressCode varchar(20),
				@cDescription varchar(60),
				@cDelAddress1 varchar(40),
				@cDelAddress2 varchar(40),
				@cDelAddress3 varchar(40),
				@cDelAddress4 varchar(40),
				@cDelAddress5 varchar(40),
				@cDelCellular varchar(25),
				@cDelContact1 varchar(30),
				@cDelContact2 varchar(30),
				@cDelFax varchar(25),
				@cEmail varchar(60),
				@iAccountId int,
				@cDelTelephone1 varchar(25),
				@cDelTelephone2 varchar(25),
				@cDelAddressPc varchar(15)

				AS BEGIN
				
				-- Temp table delivery address id
				DECLARE @tDa TABLE (
				   idDelAddress bigint
				)
				
				-- Temp table delivery address code id
				DECLARE @tDac TABLE (
				   idDelAddressCode bigint
				)
		
					--BEGIN
				IF (@deliveryAddressId =0) BEGIN
					-- Create delivery address code if it doesn't exists
					IF NOT EXISTS(SELECT * FROM [_etblDelAddressCode] dac WHERE dac.cDelAddressCode = @deliveryAddressCode) BEGIN
						INSERT INTO [_etblDelAddressCode] (cDelAddressCode, cDescription) 
						OUTPUT INSERTED.IDDelAddressCode INTO @tDac
						VALUES (@deliveryAddressCode, @deliveryAddressCode)
					END
					ELSE BEGIN
						INSERT INTO @tDac SELECT TOP(1) dac.IDDelAddressCode FROM [_etblDelAddressCode] dac WHERE dac.cDelAddressCode = @deliveryAddressCode
					END

					-- Create delivery address
					INSERT INTO [_etblDelAddress]
								([iDelAddressCodeID]
								,[iAccountID]
								,[iDCModule]
								,[cDescription]
								,[cDelAddress1]
								,[cDelAddress2]
								,[cDelAddress3]
								,[cDelAddress4]
								,[cDelAddress5]
								,[cDelAddressPC]
								,[cDelContact1]
								,[cDelContact2]
								,[cDelTelephone1]
								,[cDelTelephone2]
								,[cDelCellular]
								,[cDelFax]
								,[cEmail]
								,[bDefault]
								,[iSalesRepID]
								,[iChargeTaxOpt]
								,[dDelAddressTimeStamp]
								,[iDefDeliveryMethodID]
								,[_etblDelAddress_iBranchID]
								,[_etblDelAddress_dCreatedDate]
								,[_etblDelAddress_dModifiedDate]
								,[_etblDelAddress_iCreatedBranchID]
								,[_etblDelAddress_iModifiedBranchID]
								,[_etblDelAddress_iCreatedAgentID]
								,[_etblDelAddress_iModifiedAgentID]
								,[_etblDelAddress_iChangeSetID])
						OUTPUT INSERTED.idDelAddress INTO @tDa
							VALUES
								( (SELECT TOP(1) idDelAddressCode FROM @tDac)
								, @iAccountId
								, 0
								, @cDescription
								, @cDelAddress1
								, @cDelAddress2
								, @cDelAddress3
								, @cDelAddress4
								, @cDelAddress5
								, @cDelAddressPc
								, @cDelContact1
								, @cDelContact2
								, @cDelTelephone1
								, @cDelTelephone2
								, @cDelCellular
								, @cDelFax
								, @cEmail
								, 0
								, 0
								, 0
								, GETDATE()
								, 0
								, 0
								, GETDATE()
								, GETDATE()
								, 0
								, 0
								, 0
								, 0
								, 0
								)
				END --INSERT
						IF (@deliveryAddressId >0)
	
							-- Check if we need to update the delivery address code
							IF (
								SELECT dac.cDelAddressCode FROM _etblDelAddress da 
									LEFT JOIN _etblDelAddressCode dac ON da.iDelAddressCodeID = dac.IDDelAddressCode 
								WHERE da.idDelAddress = @deliveryAddressId
							) <> @deliveryAddressCode 
							BEGIN
								UPDATE [_etblDelAddressCode] SET cDelAddressCode = @deliveryAddressCode, cDescription = @deliveryAddressCode 
								WHERE IDDelAddressCode = (SELECT TOP 1 iDelAddressCodeID FROM _etblDelAddress WHERE idDelAddress = @deliveryAddressId)
							END
							
							-- Now update the delivery address
							BEGIN
								 UPDATE [_etblDelAddress] 
									SET 
									iAccountId = @iAccountId,
									cDescription = @cDescription,
									cEmail = @cEmail,
									cDelAddress1 = @cDelAddress1,
									cDelAddress2 = @cDelAddress2,
									cDelAddress3 = @cDelAddress3,
									cDelAddress4 = @cDelAddress4,
									cDelAddress5 = @cDelAddress5,
									cDelContact1 = @cDelContact1,
									cDelContact2 = @cDelContact2,
									cDelAddressPc = @cDelAddressPc,
									cDelTelephone1 = @cDelTelephone1,
									cDelTelephone2 = @cDelTelephone2,
									cDelCellular = @cDelCellular,
									cDelFax = @cDelFax
									WHERE idDelAddress = @deliveryAddressId
							END -- UPDATE
				SELECT TOP(1) idDelAddress FROM @tDa
				END;
		";
            }
        }

        /// <summary>
        /// Script for a view of every _rtblPeople row together with the debtor id and module of its
        /// links.
        /// </summary>
        internal virtual string peopleLinkSQL
        {
            get
            {
                // The LEFT OUTER JOIN keeps people with no link as one row with NULL iDebtorID and
                // cModule. A person with three links appears three times, once per link, so
                // consumers that want each person once must deduplicate on idPeople.
                return @"

CREATE VIEW [dbo].[_AS_PeopleLink]
AS
SELECT		dbo._rtblPeople.idPeople, dbo._rtblPeople.cFirstName, dbo._rtblPeople.cInitials, dbo._rtblPeople.cLastName, dbo._rtblPeople.cDisplayName, dbo._rtblPeople.cTitle, dbo._rtblPeople.cDescription, 
				 dbo._rtblPeople.cTelWork, dbo._rtblPeople.cTelFax, dbo._rtblPeople.cTelMobile, dbo._rtblPeople.cTelHome, dbo._rtblPeople.cEmail, dbo._rtblPeople.cWebPage, dbo._rtblPeople.cComments, 
				 dbo._rtblPeople.cAddress, dbo._rtblPeople.cPostalAddress, dbo._rtblPeople.iBusDeptID, dbo._rtblPeople.iBusDesigID, dbo._rtblPeople.dBirthDate, dbo._rtblPeople.dPeopleTimeStamp, 
				 dbo._rtblPeople._rtblPeople_iBranchID, dbo._rtblPeople._rtblPeople_dCreatedDate, dbo._rtblPeople._rtblPeople_dModifiedDate, dbo._rtblPeople._rtblPeople_iCreatedBranchID, 
				 dbo._rtblPeople._rtblPeople_iModifiedBranchID, dbo._rtblPeople._rtblPeople_iCreatedAgentID, dbo._rtblPeople._rtblPeople_iModifiedAgentID, dbo._rtblPeople._rtblPeople_iChangeSetID, 
				 dbo._rtblPeopleLinks.iDebtorID, dbo._rtblPeopleLinks.cModule
FROM			dbo._rtblPeople LEFT OUTER JOIN
				 dbo._rtblPeopleLinks ON dbo._rtblPeopleLinks.iPeopleID = dbo._rtblPeople.idPeople
";
            }
        }

        /// <summary>
        /// Script for a view of stock items with the id of their stock group attached. Unlike the
        /// other scripts it is protected, so derived classes in other assemblies can override it.
        /// </summary>
        protected virtual string StockViewSQL
        {
            get
            {
                // Items join to _bvStockGroups on StGroup = ItemGroup. An item with no matching
                // group keeps its row with a NULL GroupID, and a group name that matches two rows
                // would duplicate the item. SQL Server expands StkItem.* to a fixed column list
                // when the view is created, so columns added to StkItem later do not appear until
                // the view is refreshed or recreated.
                return @"
CREATE VIEW [_as_LinkedStock]
AS
SELECT		_bvStockGroups.idGrpTbl AS GroupID, StkItem.*
FROM			dbo.StkItem LEFT OUTER JOIN
				 dbo._bvStockGroups ON dbo._bvStockGroups.StGroup = dbo.StkItem.ItemGroup
";
            }
        }

        /// <summary>
        /// Script for a supplier-ledger view over PostAP that exposes AccountLink as VendorId and
        /// adds a signed Amount and a contra general-ledger account.
        /// </summary>
        internal virtual string AddSupplierTransactionView
        {
            get
            {
                // Amount is Credit when Debit is 0 and minus Debit otherwise. For example, Debit 0
                // and Credit 150 give 150, Debit 200 and Credit 0 give -200, and a row with both
                // nonzero reports only -Debit. ContraAccountID looks in PostGL for a line with the
                // same cAuditNumber on the opposite side. A credit AP line (Debit 0) matches GL
                // lines with Credit 0, and a debit AP line matches GL lines with Debit 0. TOP 1
                // has no ORDER BY, so when several GL lines qualify the one returned is not fixed;
                // when none qualifies, the value is NULL.
                return @"CREATE VIEW _as_EVO_SupplierTransaction AS
		SELECT
			[AutoIdx]
		  ,[TxDate]
		  ,[Id]
		  ,[AccountLink] AS VendorId
		  ,[TrCodeID]
		,(CASE
		WHEN Debit = 0 THEN Credit
			ELSE -Debit
			END) AS Amount
			,
		(SELECT TOP 1 AccountLink AccountLink FROM PostGL GL
			WHERE GL.cAuditNumber = AP.cAuditNumber AND((AP.Debit = 0 AND GL.Credit = 0) OR(AP.Credit = 0 AND GL.Debit = 0))) 
		AS ContraAccountID
		,[iCurrencyID]
		  ,[fExchangeRate]
		  ,[fForeignDebit]
		  ,[fForeignCredit]
		  ,[Description]
		  ,[TaxTypeID]
		  ,[Reference]
		  ,[Order_No]
		  ,[ExtOrderNum]
		  ,[cAuditNumber]
		  ,[Tax_Amount]
		  ,[fForeignTax]
		  ,[Project]
		  ,[Outstanding]
		  ,[fForeignOutstanding]
		  ,[cAllocs]
		  ,[InvNumKey]
		  ,[CRCCheck]
		  ,[DTStamp]
		  ,[UserName]
		  ,[iTaxPeriodID]
		  ,[cReference2]
		  ,[iAge]
		  ,[dDateAged]
		  ,[iPostSettlementTermsID]
		  ,[PostAP_iBranchID]
		  ,[PostAP_dCreatedDate]
		  ,[PostAP_dModifiedDate]
		  ,[PostAP_iCreatedBranchID]
		  ,[PostAP_iModifiedBranchID]
		  ,[PostAP_iCreatedAgentID]
		  ,[PostAP_iModifiedAgentID]
		  ,[iTxBranchID]
		  ,[PostAP_iChangeSetID]
		  ,[bPBTPaid]
		  ,[iGLTaxAccountID]
		  ,[bTxOnHold]
		FROM PostAP AP
		";
            }
        }

        /// <summary>
        /// Script for a view of delivery addresses with the text of their address code.
        /// </summary>
        internal virtual string DeliveryAddressView
        {
            get
            {
                // Returns every _etblDelAddress column plus cDelAddressCode renamed to
                // deliveryAddressCode. The LEFT JOIN keeps addresses whose code row is missing,
                // with a NULL code. As with the stock view, the star column list is fixed when the
                // view is created.
                return @"CREATE VIEW _as_DeliveryAddress AS
		SELECT da.*, dac.cDelAddressCode deliveryAddressCode FROM [_etblDelAddress] da
		LEFT JOIN [_etblDelAddressCode] dac ON da.iDelAddressCodeID = dac.IDDelAddressCode";
            }
        }

        /// <summary>
        /// Script for the customer-ledger view over PostAR; it exposes AccountLink as ClientId
        /// alongside the raw Debit and Credit columns.
        /// </summary>
        internal virtual string AddCustomerTransactionView
        {
            get
            {
                // Amount is Debit minus Credit, the reverse of the supplier view's sign
                // convention. For example, Debit 100 and Credit 0 give 100, Debit 0 and Credit 40
                // give -40, and a row with both nonzero nets them, so 100 and 30 give 70.
                // ContraAccountID applies the same opposite-side rule against PostGL by
                // cAuditNumber. An AR line with Debit 0 looks for GL lines with Credit 0, and one
                // with Credit 0 looks for GL lines with Debit 0. The unordered TOP 1 may return
                // any qualifying line, and no match yields NULL.
                return @"CREATE VIEW _as_EVO_CustomerTransaction AS
				SELECT [AutoIdx]
			  ,[TxDate]
			  ,[Id]
			  ,[AccountLink] AS ClientId
			  ,[TrCodeID]
			  ,(Debit - Credit) AS Amount,
				(SELECT TOP 1 AccountLink AccountLink FROM PostGL GL
					WHERE GL.cAuditNumber = AR.cAuditNumber AND((AR.Debit = 0 AND GL.Credit = 0) OR(AR.Credit = 0 AND GL.Debit = 0))) 
				AS ContraAccountID
			  ,[Debit]
			  ,[Credit]
			  ,[iCurrencyID]
			  ,[fExchangeRate]
			  ,[fForeignDebit]
			  ,[fForeignCredit]
			  ,[Description]
			  ,[TaxTypeID]
			  ,[Reference]
			  ,[Order_No]
			  ,[ExtOrderNum]
			  ,[cAuditNumber]
			  ,[Tax_Amount]
			  ,[fForeignTax]
			  ,[Project]
			  ,[Outstanding]
			  ,[fForeignOutstanding]
			  ,[cAllocs]
			  ,[InvNumKey]
			  ,[RepID]
			  ,[LinkAccCode]
			  ,[TillID]
			  ,[CRCCheck]
			  ,[DTStamp]
			  ,[UserName]
			  ,[iTaxPeriodID]
			  ,[cReference2]
			  ,[fJCRepCost]
			  ,[iAge]
			  ,[dDateAged]
			  ,[iPostSettlementTermsID]
			  ,[PostAR_iBranchID]
			  ,[PostAR_dCreatedDate]
			  ,[PostAR_dModifiedDate]
			  ,[PostAR_iCreatedBranchID]
			  ,[PostAR_iModifiedBranchID]
			  ,[PostAR_iCreatedAgentID]
			  ,[PostAR_iModifiedAgentID]
			  ,[iTxBranchID]
			  ,[PostAR_iChangeSetID]
			  ,[iMBPropertyID]
			  ,[iMBPortionID]
			  ,[iMBServiceID]
			  ,[iMBMeterID]
			  ,[iMBPropertyPortionServiceID]
			  ,[bPBTPaid]
			  ,[iGLTaxAccountID]
		  FROM [dbo].[PostAR] AR
		";
            }
        }


        #endregion
    }
}
