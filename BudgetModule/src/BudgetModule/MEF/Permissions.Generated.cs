#pragma warning disable CS1591

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElriDex.UserModule.Models.Permission;

namespace BudgetModule.MEF
{
    /// <summary>
    /// The attribute keeps this class out of code-coverage measurement, so tests that never
    /// construct it do not lower coverage figures. Because the class derives from PermissionModel,
    /// the tree built in the constructor lives in the inherited state, not in fields declared here.
    /// Callers get both the constants, which need no instance, and the populated tree, which exists
    /// only after new Permissions() has run.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Permissions : PermissionModel
    {
        /// <summary>
        /// Each value here is a public const string in GUID layout. C# copies a const value into
        /// every assembly that reads it at compile time. If a value is edited, assemblies built
        /// against the old value keep the old string until they are recompiled. Inside this class
        /// the constant name is what links a declaration to its registration below. For example,
        /// MSCOA_VIEW is passed as the first argument of the first Permission in the "mSCOA"
        /// sub-group, so both always carry the same string.
        /// </summary>
        public const string MSCOA_VIEW = "cf80095d-2480-4e02-bde6-2674cac8e284";
        public const string MSCOA_VIEW_DETAILS = "6156e86b-c80b-412e-b0b7-395985e78b51";
        public const string MSCOA_ALWAYS_CREATE = "bd415885-4dec-4109-beea-b2783c2a9186";
        public const string MSCOA_ACCOUNT_MAPPING = "46f681b5-2bb5-461e-a340-0e92929f1898";
        /// <summary>
        /// Many features follow a four-constant pattern, ALL, VIEW, EDIT and DELETE, with each
        /// member holding its own distinct string. Each member is registered separately, so holding
        /// ALL does not by itself include the other three anywhere in the code shown; any such
        /// implication has to be coded where permissions are checked.
        /// </summary>
        public const string FUNDING_GRANT_ALL = "a4e89474-f41e-4688-bb44-00e7f8cf1959";
        public const string FUNDING_GRANT_VIEW = "bea0d99d-656a-49c2-b104-5f26c1b3a967";
        public const string FUNDING_GRANT_EDIT = "fe87c3fb-15c1-4952-a383-0bd761e53f4a";
        public const string FUNDING_GRANT_DELETE = "262598fa-95a0-4850-aa4c-978b7e4df47c";
        /// <summary>
        /// These two constants form a small set without the ALL/VIEW/EDIT/DELETE pattern. They are
        /// registered together, as the only entries of the "Database validation" sub-group.
        /// </summary>
        public const string DATABASE_VALIDATION = "4c37323f-efa0-4cad-82bc-b9f689c6da46";
        public const string DATABASE_BACKUP = "f74e5895-4a12-4879-a114-8f1095d9bc0d";
        /// <summary>
        /// The ACCOUNT_TYPE_VIREMENT_ALLOWED quartet is separate from the VIREMENTS_ constants
        /// further down. It is registered in its own sub-group, "Account type virement allowed", so
        /// granting one set leaves the other untouched.
        /// </summary>
        public const string ACCOUNT_TYPE_VIREMENT_ALLOWED_ALL = "efbc3035-b314-4477-891e-459340bbfb90";
        public const string ACCOUNT_TYPE_VIREMENT_ALLOWED_VIEW = "b6abf403-2fd7-4079-a1d4-ff50fe14cb24";
        public const string ACCOUNT_TYPE_VIREMENT_ALLOWED_EDIT = "cebcde88-3ab2-4e4b-98ad-7edbd833cd47";
        public const string ACCOUNT_TYPE_VIREMENT_ALLOWED_DELETE = "0a0347bd-4368-4ab7-ab99-3a883b51cff7";
        public const string AREA_ALL = "83161161-4dea-4e25-88cf-b51d3462e433";
        public const string AREA_VIEW = "9ad95d2b-bdc6-4bca-964b-64d78fb76c3f";
        public const string AREA_EDIT = "e494d006-2538-4d9c-b08f-c9d8723af6fc";
        public const string AREA_DELETE = "e512f8e9-dfee-40f8-80a2-fed76744d7b8";
        public const string ASSET_ATTACHMENT_ALL = "7fbb4eca-7c08-405f-b3ab-b8905a305fc8";
        public const string ASSET_ATTACHMENT_VIEW = "27f5672d-a4f2-42b3-8c67-d71131d53a66";
        public const string ASSET_ATTACHMENT_EDIT = "a40ea5a5-be98-433d-ade8-0f773ca26758";
        public const string ASSET_ATTACHMENT_DELETE = "06304ef3-3c9e-4b8b-877b-b80f9f31a076";
        public const string ASSET_COMMENT_ALL = "a94d40e3-f9df-4b12-86bd-8aca93453674";
        public const string ASSET_COMMENT_VIEW = "ab917d39-7191-4d89-91e3-aa66ef561343";
        public const string ASSET_COMMENT_EDIT = "70128e4c-4bce-45b2-962b-8f7ec4497cf5";
        public const string ASSET_COMMENT_DELETE = "04852be6-034b-4be2-9c18-0c3f5d52dd92";
        public const string ASSET_STATE_ALL = "988a9089-c374-4f88-8983-be6df683606d";
        public const string ASSET_STATE_VIEW = "ef281a2e-b742-4bda-b1d1-c40d4f2011e5";
        public const string ASSET_STATE_EDIT = "66fdf7ea-8128-4f45-a4fe-1733e6c7e360";
        public const string ASSET_STATE_DELETE = "91141c76-f75d-4027-97c1-7974883f5f57";
        public const string ASSET_VERIFICATION_ALL = "37970e2a-1ccf-4f8f-96e5-14f10ccc545e";
        public const string ASSET_VERIFICATION_VIEW = "137063ed-c325-4168-a4a7-8d0cd93938a0";
        public const string ASSET_VERIFICATION_EDIT = "a7fd2aca-f3e2-4646-8688-b1ac02141ef7";
        public const string ASSET_VERIFICATION_DELETE = "b71527a8-b0f6-4bd8-9141-e8fad3ad1874";
        public const string B2B_ALL = "0d4828b2-2516-42e5-b51b-14ad6ce110aa";
        public const string B2B_VIEW = "3b7b1a36-eab3-4bf4-830d-4f8c7df058a6";
        public const string B2B_EDIT = "4b397284-b3d3-4f21-bc43-5374104d0f2e";
        public const string B2B_DELETE = "db8a0312-4c4f-42ba-a885-f9aa2d4bffd6";
        public const string COMPETENCY_FRAMEWORK_PANEL_LINK_ALL = "59cce3d3-2735-472f-b329-79e04c556350";
        public const string COMPETENCY_FRAMEWORK_PANEL_LINK_VIEW = "fd7e1876-e6c5-4fb2-9014-c72c2363dec2";
        public const string COMPETENCY_FRAMEWORK_PANEL_LINK_EDIT = "8f4c5506-09c3-4f42-9f72-861eec2de0e6";
        public const string COMPETENCY_FRAMEWORK_PANEL_LINK_DELETE = "d7d5775f-7c91-40f3-abd5-6de75fc97b5b";
        public const string COMPETENCY_RATING_ALL = "c63caadd-b4f2-468d-878d-4a4acd5ff149";
        public const string COMPETENCY_RATING_VIEW = "0eee082a-f76c-48e8-94e5-e904647d12e4";
        public const string COMPETENCY_RATING_EDIT = "f14b8334-b5c8-4b3e-8245-c57ee2a3781a";
        public const string COMPETENCY_RATING_DELETE = "b421dd48-cad1-4da0-9e3a-cb28b5e1f069";
        public const string COMPETENCY_RATING_BATCH_ALL = "ce89d393-4bb3-4f7c-99fe-6d6f70a93e53";
        public const string COMPETENCY_RATING_BATCH_VIEW = "0b563934-4698-411a-a326-5c0814234f7f";
        public const string COMPETENCY_RATING_BATCH_EDIT = "db5ed619-6d37-486e-ae2a-caf1d6e5be8f";
        public const string COMPETENCY_RATING_BATCH_DELETE = "e4a55fa1-438c-4ad4-acd3-855d38ff3d0c";
        public const string DEPARTMENT_ALL = "6f68357b-eb4f-46f4-94a4-9bd86751d314";
        public const string DEPARTMENT_VIEW = "c058f5aa-0a40-4a92-bf83-08ab47b7ecca";
        public const string DEPARTMENT_EDIT = "673d54c9-a3a9-4574-8c13-7193497fd31b";
        public const string DEPARTMENT_DELETE = "575201fd-7e1d-48df-a409-172baa184968";
        /// <summary>
        /// The EMPLOYEE_ quartet is not registered under a group named after employees. In the
        /// constructor it is the content of the "Competency framework manager link" sub-group under
        /// the "PMS" top-level group. Anyone searching the registrations by group text should look
        /// there.
        /// </summary>
        public const string EMPLOYEE_ALL = "96345806-b555-4e58-a4da-16d87aa9f716";
        public const string EMPLOYEE_VIEW = "b95748e6-6b2c-4740-99f6-b15338ca90d5";
        public const string EMPLOYEE_EDIT = "3037bc61-c3a5-4aa1-ae48-619623de629c";
        public const string EMPLOYEE_DELETE = "1ff935f3-e64e-42bf-9868-c5f75ed080ef";
        public const string EXCEPTION_LOG_ALL = "4b78a4b0-e1e5-40f3-acc9-54638cf76820";
        public const string EXCEPTION_LOG_VIEW = "dd8f976e-bf72-4101-a237-2b4f5551476f";
        public const string EXCEPTION_LOG_EDIT = "a2eac809-e706-4914-b704-97db6ee78357";
        public const string EXCEPTION_LOG_DELETE = "81353305-70bf-4675-a7ed-4d2e9e87be0d";
        public const string IDP_ALL = "42991ab3-bc83-43c3-8647-1dc5523468ac";
        public const string IDP_VIEW = "fbd94b3a-5413-4d16-b0bd-56d2e6258614";
        public const string IDP_EDIT = "e041b18b-8cb4-4b74-b625-95a56a4b1b2d";
        public const string IDP_DELETE = "6cb56d65-eb50-4b19-98af-f512aad88edb";
        public const string KPA_ALL = "f5b3e497-d1e5-4aec-9db6-baa0c8cae178";
        public const string KPA_VIEW = "8cf160bb-6eb9-4a15-8855-5e20791cb78b";
        public const string KPA_EDIT = "aaeae76b-e047-4df0-9867-d4d9908e3d23";
        public const string KPA_DELETE = "b0ee42e5-eccf-4607-b18a-0933e017d450";
        public const string KPI_ALL = "53391d7b-9381-4928-98b6-ee82106441ad";
        public const string KPI_VIEW = "9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c";
        public const string KPI_EDIT = "c886d9ed-8235-46d0-9372-3b29caa06c74";
        /// <summary>
        /// KPI_COPY sits between EDIT and DELETE in the declarations. In the "KPI" sub-group it is
        /// added after KPI_DELETE, so declaration order and registration order differ here, as they
        /// do for several other sets.
        /// </summary>
        public const string KPI_COPY = "1b7e50b9-87be-4261-b7a8-eb4d8a6c8f15";
        public const string KPI_DELETE = "adfa1b17-e1b5-44af-9935-03cc965089b1";
        public const string KPI_ACCOUNT_ALL = "6f7bda7f-d758-4962-8ee7-e612504f333f";
        public const string KPI_ACCOUNT_VIEW = "ebc3110f-0595-4855-8e04-5f2770e2352c";
        public const string KPI_ACCOUNT_EDIT = "6ecbd024-f53e-456e-9633-d17023d39803";
        public const string KPI_ACCOUNT_DELETE = "805e1845-2408-4b52-9bd0-7a1f81fd7340";
        public const string KPI_CLASSIFICATION_ALL = "3d5ed428-0e73-48cd-9f6c-ed2b99fecefb";
        public const string KPI_CLASSIFICATION_VIEW = "da58c303-8b21-441f-877f-d7e9dd3c18e2";
        public const string KPI_CLASSIFICATION_EDIT = "5dd4563f-4d14-4f49-a806-4b7db3d718b3";
        public const string KPI_CLASSIFICATION_DELETE = "2033620d-edfe-4911-9af2-9b560d467b46";
        public const string KPI_TEMPLATE_ALL = "bbe4b21a-0bae-49a9-8dc3-10605be0a5d1";
        public const string KPI_TEMPLATE_VIEW = "cf6a4e9a-0b3a-4c38-81f7-fe7912341324";
        public const string KPI_TEMPLATE_EDIT = "af8a198f-0cb0-46ed-bdb9-629528ba215e";
        public const string KPI_TEMPLATE_DELETE = "bfe6193f-d71f-4444-9b44-c569b5d79113";
        /// <summary>
        /// KPI_TYPE_EDIT has no ALL/VIEW/DELETE siblings. It is the single entry of its own "KPI
        /// TYPE" sub-group rather than part of the "KPI" sub-group.
        /// </summary>
        public const string KPI_TYPE_EDIT = "08e13daa-23a3-44d9-9d6a-28f11789f1de";
        public const string KPI_PANEL_ALL = "b68c8f24-9314-4720-9000-64b0865ecfc6";
        public const string KPI_PANEL_VIEW = "3d802169-a35b-4811-9d0f-e9fe3228f4ff";
        public const string KPI_PANEL_EDIT = "2178fd7e-6d8a-42d2-b2f5-cbd45baa9b0b";
        public const string KPI_PANEL_DELETE = "0571e1d0-ec5e-4bfc-adf8-430c5df65ed8";
        public const string KPI_PANEL_ADD_USER = "a1af7a4f-7662-4ccf-b9d2-ca2a5750c35f";
        public const string KPI_PANEL_DELETE_USER = "d2428e9f-99c9-4e62-9fa6-9f1c55e6ef2d";
        /// <summary>
        /// Despite the KPI prefix, this constant and the ACTUAL_ constants after it go to different
        /// places. KPI_GET_ALL_ACTUALS is registered in the "KPI" sub-group and RATING_SUBMIT in a
        /// one-entry "RATING" sub-group. The five ACTUAL_ values form the "ACTUAL" sub-group.
        /// </summary>
        public const string KPI_GET_ALL_ACTUALS = "210f72fb-2d75-4d24-8bf5-deebee69a9bf";
        public const string RATING_SUBMIT = "cf67ea08-9dd6-40a2-84fa-e772746cdc93";
        public const string ACTUAL_ALL_VIEW = "d4170a10-8c26-4a33-98b4-336f6ed27b05";
        public const string ACTUAL_ALL_EDIT = "1209931d-6c09-4b47-8902-8f885e228291";
        /// <summary>
        /// ACTUAL_ comes in ALL and OWN pairs, each with its own string, so view and edit rights
        /// over every actual and over one's own actuals are granted independently. ACTUAL_APPROVAL
        /// is a fifth, separate entry in the same sub-group.
        /// </summary>
        public const string ACTUAL_OWN_VIEW = "057b338b-b6ce-4997-9de8-fb3c3b48f671";
        public const string ACTUAL_OWN_EDIT = "39df6b5c-e013-458a-bc47-df82a8f2c1e2";
        public const string ACTUAL_APPROVAL = "ab450c1f-1f77-45bc-a03c-2bd0f6ba6ba3";
        public const string SO_ALL = "7ca31669-98ea-488e-89b0-618f9b6b1b73";
        public const string SO_VIEW = "66cc07ea-b2a0-4c7b-8233-98e712ce8b6d";
        public const string SO_EDIT = "9a7a18d3-37e5-4c28-9560-74584243e742";
        public const string SO_DELETE = "00f10542-6e24-4d37-aa9e-66d6b50ec937";
        public const string IUDF_ALL = "753adad4-fb62-4223-95f9-82d751691fe0";
        public const string IUDF_VIEW = "acdeb863-e224-49a9-9297-e3e6a2901ac9";
        public const string IUDF_EDIT = "e3789557-21ba-4542-a9fb-ca945573d140";
        public const string IUDF_DELETE = "c3c99993-9e2c-40b4-acc7-86bbd11a125b";
        public const string MTSF_ALL = "0029ca1e-d0ec-4d49-ae3b-ba3dbd8f6038";
        public const string MTSF_VIEW = "e49131eb-ef3a-4145-90c2-58db2bcedaae";
        public const string MTSF_EDIT = "c1f313a0-be9c-43bb-b6e1-8796eca563ae";
        public const string MTSF_DELETE = "6f3ab336-3620-4f23-852f-e06433809ea1";
        public const string OPENING_BALANCE_ALL = "1b1a6dd4-1138-432b-82b5-ec0cd757062d";
        public const string OPENING_BALANCE_VIEW = "e10f981e-82f1-4fcd-8192-9a7a399a3778";
        public const string OPENING_BALANCE_EDIT = "0a8e0280-fc90-45af-a3ef-91e98956a93a";
        public const string OPENING_BALANCE_DELETE = "7531cf1f-fea4-4888-b499-9903414030a4";
        /// <summary>
        /// Besides the usual quartet, OPENING_BALANCE_ has three account-level constants. Two of
        /// them get a non-empty fourth constructor argument when registered.
        /// </summary>
        public const string OPENING_BALANCE_EDIT_ACCOUNTS = "1e4e2806-2360-40e4-8f06-e1850e1f5c77";
        public const string OPENING_BALANCE_APPROVE_ACCOUNTS = "cfd8f561-3d79-487b-89d4-2802ef5a119b";
        public const string OPENING_BALANCE_DELETE_ACCOUNTS = "06c2c4cc-74cf-4aec-8aef-0fd814a68253";
        public const string SDBIP_ALL = "aebb11bc-40ad-4ebf-9960-20932ae8d20c";
        public const string SDBIP_VIEW = "82b5aa47-b5da-426c-bd02-e6623dee5ea5";
        public const string SDBIP_EDIT = "cdf488ed-ade2-498e-b61d-c7d8eaf675f8";
        public const string SDBIP_DELETE = "8d5a21fa-5a5a-48b2-90e6-8b2299db53b5";
        /// <summary>
        /// The SDBIP_ set is the largest single set, with fifteen constants. That is four in the
        /// ALL/VIEW/EDIT/DELETE pattern plus eleven more, and all fifteen go into one sub-group.
        /// </summary>
        public const string SDBIP_SAVE_AS = "1faa7cfa-e809-405d-9e37-9ee72d9d6e7b";
        public const string SDBIP_EDIT_ACCOUNT_DESCRIPTIONS = "62b9c23f-793f-4c34-aa37-e54941d73bdf";
        public const string SDBIP_EDIT_ACCOUNTS = "f5910433-a105-4632-b117-cee63c8e8c28";
        public const string SDBIP_EDIT_APPROVED_ACCOUNTS = "27142572-0ecf-449f-bae3-2474646aab36";
        public const string SDBIP_EDIT_BUDGET = "5f0d722c-3e4f-4166-995f-c3acb36fa2bd";
        public const string SDBIP_ACCOUNT_APPROVAL = "f3885b49-b68a-4e59-b790-76f7812abd7f";
        public const string SDBIP_BUDGET_APPROVAL = "af6d6cfa-3848-4753-b566-89aeedf0b95c";
        public const string SDBIP_DELETE_ACCOUNTS = "517e342f-9686-4d08-857b-1937adca516f";
        public const string SDBIP_START_NEW_BUDGET_TYPE = "95cdd351-ce7f-45bf-94d9-a6c5a9100edd";
        public const string SDBIP_REOPEN_APPROVED_BUDGETS = "cf7f36e2-7824-469b-9a1a-90e7cefc9adb";
        public const string SDBIP_SWITCH_ACTIVE_BUDGET = "8de2abe0-10ce-4022-a85c-4b41b3347072";
        /// <summary>
        /// The SETTINGS_ constants registered below go into the "Settings" sub-group. That
        /// sub-group also receives VIEW_AUDIT_LOGS, which is declared much further down, so the
        /// declaration order gives no guide to grouping.
        /// </summary>
        public const string SETTINGS_GENERAL = "1db5086d-364c-4f7d-94d3-5b890aa40564";
        public const string SETTINGS_SCOA_VERSION = "35b24734-7a86-44e1-9e11-8effaf112d9c";
        public const string SETTINGS_SEGMENTS = "38cf64a1-4d1d-46f4-9ce5-135262ccd3fb";
        public const string SETTINGS_WORKFLOWS = "ed84c01d-d224-4592-8ff0-c8b1c60be2ac";
        public const string SETTINGS_BUDGET_TYPES = "833d7db6-bccb-4da6-8b81-4866110fad74";
        public const string SETTINGS_MUNICIPAL_SETTINGS = "664b1654-61da-4d36-b1dd-b3e76bf0576b";
        public const string SETTINGS_CONTRACT_RETENTION = "0ea9e596-8c41-4081-91e7-c342733e720a";
        public const string SETTINGS_TAXTYPE_LINK = "a128a127-e6d9-41f2-ac65-70ed24737776";
        public const string SETTINGS_PMS = "e68d8d06-bbaa-4035-a488-b282efbd4dff";
        public const string SETTINGS_ERP_LOGIN = "277b9eb4-25b3-42ee-ba0e-4142cf7df24d";
        public const string SETTINGS_VALIDATION_RULES = "0433df2e-da0a-4c89-b7de-3a399a544c81";
        public const string SETTINGS_VIREMENTS = "0921e90e-a65a-48ed-b8bb-8c72404dbf61";
        public const string REPORTS_OLD_NEW = "871df229-7126-4eb8-b00a-51b3aec69871";
        public const string REPORTS_SCOA = "6524d81b-c3a1-4059-a487-45928ad4725a";
        public const string REPORTS_SCOA_MASTER_DETAIL = "2680e50c-2ce0-46e3-a5dd-df7b83f928fa";
        public const string VERIFICATION_JOB_ALL = "7df1f833-2f26-4515-8b7d-4096545a464e";
        public const string VERIFICATION_JOB_VIEW = "f24a65b7-3b7c-40bb-affe-04429438fcbe";
        public const string VERIFICATION_JOB_EDIT = "f1db4645-12fe-494a-b87a-1ae5a9bc7e27";
        public const string VERIFICATION_JOB_DELETE = "f3cbf0f9-2dbc-4c13-9da7-d785949a18f2";
        public const string VERIFICATION_RUN_ALL = "c3767b16-6e62-4c70-a4a6-2d5c97606b49";
        public const string VERIFICATION_RUN_VIEW = "a3f73741-6e68-45ed-b574-625800240ee5";
        public const string VERIFICATION_RUN_EDIT = "dafded11-fcdb-4f3e-bd89-4972db86ad88";
        public const string VERIFICATION_RUN_DELETE = "6d4d2ce2-d90f-414f-8d3c-22090eb429ec";
        public const string VIREMENTS_ALL = "835f4167-0f37-4094-a1be-fbd9bf6e1941";
        public const string VIREMENTS_VIEW = "94418c13-baa3-4ca5-a28a-4c2f660d6ae1";
        public const string VIREMENTS_EDIT = "18baa874-e30f-40b7-9150-d527cbee8792";
        public const string VIREMENTS_DELETE = "1934161d-dfaf-458c-9094-8263f10fe3d6";
        /// <summary>
        /// VIREMENTS_ extends the quartet with two further entries, one for transfers between
        /// different periods and one for approval. All six are added to the "Virements" sub-group.
        /// </summary>
        public const string VIREMENTS_TRANSFER_DIFFERENT_PERIODS = "95946b18-65bc-44be-8aae-e36e478fe668";
        public const string VIREMENTS_APPROVAL = "0c844c05-cf7e-49e3-a68a-cc9e4a910330";
        public const string DMS_SETTINGS = "0f447fb8-3710-41cd-b3ea-8ffb7e493f49";
        public const string DMS_DOWNLOAD = "e38528b4-346d-4ce3-ab1e-e7230e83990c";
        public const string DMS_UPLOAD = "52cb5d10-b365-46dc-aa9c-4a7c1eff257a";
        public const string ACCOUNT_OVERVIEW = "29470034-44a6-4b85-b0de-2ccaa3ebe21b";
        /// <summary>
        /// The four MASS_ constants and the two OVERVIEW constants share the "Overview" sub-group.
        /// Three of the MASS_ entries carry descriptive third arguments saying they act in bulk,
        /// two of them noting that workflows are bypassed.
        /// </summary>
        public const string MASS_APPROVE_ACCOUNTS = "6ed265ea-786f-4cfd-afe4-18021bc23264";
        public const string BUDGET_TYPE_OVERVIEW = "88d49f29-80ee-4c31-88a7-2dee9f70beee";
        public const string MASS_APPROVE_BUDGETS = "79a13479-c544-45af-86b3-2bb60d67cfe2";
        public const string MASS_SWITCH_ACTIVE_BUDGETS = "1952752f-ee16-4e64-992d-83d06116b162";
        public const string MASS_APPROVE_BUDGETS_CHANGE_CLEAR = "efb69155-7277-446d-a1be-e9c8b8f5df34";
        public const string PERIOD_TEMPLATE_EDIT = "c39196ea-a9ef-4994-aa29-14639228dacd";
        public const string PERIOD_TEMPLATE_DELETE = "7ff0a61d-565e-4e11-9382-e8a367ab5046";
        /// <summary>
        /// PERIOD_TEMPLATE_DELETE_FORCE is a separate grant from PERIOD_TEMPLATE_DELETE. According
        /// to its registered text it covers deleting template periods that still have connections,
        /// so a check for the plain delete does not cover it.
        /// </summary>
        public const string PERIOD_TEMPLATE_DELETE_FORCE = "44bf1e6b-726a-4bdb-9cea-1cea48c2bebe";
        public const string PERIOD_EDIT = "e51acb6d-a8fd-4c29-9961-7855988ed605";
        public const string PERIOD_DELETE = "a1e2df6f-09d6-42e5-b2d3-ed870c97047f";
        public const string SEGMENT_DEFAULT_ALL = "abf39e6e-0ce9-4c4c-a8e3-7e787e6d053e";
        public const string SEGMENT_DEFAULT_VIEW = "f03789ba-eb8e-4c54-83cd-c39415ffea46";
        public const string SEGMENT_DEFAULT_EDIT = "c45e15b2-d943-46ef-9bf7-e627c5cef8da";
        public const string SEGMENT_DEFAULT_DELETE = "a928a607-2bc4-464d-bc8a-306be05424d6";
        public const string CATEGORY_DEFAULT_ALL = "90834ce7-7c29-419c-bd8d-a33ddabaaecf";
        public const string CATEGORY_DEFAULT_VIEW = "558c3724-a66c-47ec-bcd6-154855a304dd";
        public const string CATEGORY_DEFAULT_EDIT = "7fcc082f-13d7-4e4e-b26e-6e7d8e564839";
        public const string CATEGORY_DEFAULT_DELETE = "dba8e7e5-2b94-4ff6-9536-6002451f68a7";
        public const string COMPETENCY_EDIT = "79106911-8b1a-414e-8439-1b091a932ab4";
        public const string COMPETENCY_RATE = "7b0d5f82-26c3-4357-8053-12a39380255b";
        public const string COMPETENCY_VIEW = "33dab93b-5236-4630-85da-eb5132881ad8";
        public const string COMPETENCY_EDIT_FORCE = "5de01401-2d05-428f-8c16-25b7de0404ad";
        /// <summary>
        /// DELEGATION_ has two parallel sets of five, OWN and ALL, covering view, add, delete,
        /// activate and deactivate. The ten values are distinct and are all registered in one
        /// "Delegation" sub-group.
        /// </summary>
        public const string DELEGATION_OWN_VIEW = "faf8168e-7935-49be-b717-a707a626cfc6";
        public const string DELEGATION_OWN_ADD = "16799791-ae6f-4174-ba1d-7d356aacdf5e";
        public const string DELEGATION_OWN_DELETE = "abc054a1-ed03-4199-95ba-4a2350083861";
        public const string DELEGATION_OWN_ACTIVATE = "874af09c-4b75-49f8-afe4-204f3757f195";
        public const string DELEGATION_OWN_DEACTIVATE = "1385a299-0749-41ea-a64f-dab91ada08a2";
        public const string DELEGATION_ALL_VIEW = "7cb5db19-332c-48a5-8d14-3aef8bafeef7";
        public const string DELEGATION_ALL_ADD = "e0c9bcd5-37aa-47a4-974d-efd7aa7aaaf7";
        public const string DELEGATION_ALL_DELETE = "e31aa220-d829-417a-9cb6-3c8108c0c4f1";
        public const string DELEGATION_ALL_ACTIVATE = "d78964bd-3191-434a-887a-61b0706d4eba";
        public const string DELEGATION_ALL_DEACTIVATE = "c5919cf1-ba2d-410a-a735-f71217c41f33";
        public const string PMS_REVIEW_VIEW = "c9f48768-9f09-4ca8-82cd-4a0084d612aa";
        public const string PMS_REVIEW_APPROVE = "89bb5ce9-1c75-49a9-bafa-2cf1752f835a";
        public const string SEGMENT_LINK_ALL = "1c31d060-250d-4825-ada1-d09f02457e42";
        public const string SEGMENT_LINK_VIEW = "1ef05460-ebcd-434c-b13a-399359e87d8e";
        public const string SEGMENT_LINK_EDIT = "a1635bab-a701-42a6-be2d-3b4364482383";
        public const string SEGMENT_LINK_DELETE = "396b423e-df4e-4de4-aa4b-fe3f80596b13";
        public const string SEGMENT_SETTING_UPDATE = "785905a1-6800-40bb-9764-17c0b93845f0";
        /// <summary>
        /// The IMPORT_ constants are the only ones given dependencies in the constructor.
        /// IMPORT_GENERAL is the one the others list, and it is itself registered without a
        /// dependency list.
        /// </summary>
        public const string IMPORT_GENERAL = "0f402103-5daa-4350-84d5-1db24aa7b46f";
        public const string IMPORT_ACCOUNTS = "609f8bbd-1c0c-44eb-b11d-dba214b905ed";
        public const string IMPORT_BUDGETS = "225447cc-8fb8-4907-9ba0-a669733eeae9";
        public const string IMPORT_ACTUALS = "24acad94-225e-4fbd-ad4f-444072b568dd";
        public const string IMPORT_NT_SUBMISSION = "099a463b-9b51-4dbb-98d7-60e7067f257f";
        public const string WORKFLOW_EXTENSION = "3f2fbdf0-b812-4ec0-95b7-7d2f537978e1";
        /// <summary>
        /// These last five constants are registered in three different places. VIEW_AUDIT_LOGS goes
        /// under "Settings", the three risk constants under "Risk management" in the PMS branch,
        /// and USE_WORKFLOWS under "Workflows".
        /// </summary>
        public const string VIEW_AUDIT_LOGS = "f786661a-2c68-45c9-8c16-57c7943e4709";
        public const string VIEW_RISKS = "87e2e042-d888-4634-904e-9903b5405d06";
        public const string MANAGE_RISKS = "54eee1ac-d4e1-4b8d-95b1-379b638b97c7";
        public const string DELETE_RISKS = "145c9b77-1603-48e9-8672-1a551ffb05b7";
        public const string USE_WORKFLOWS = "80345581-c3a1-43ca-98cd-d33564cef222";

        /// <summary>
        /// Builds the whole tree in one pass with no parameters. The three top-level groups are
        /// created first because every later sub-group call goes through one of the three
        /// references they return. Each sub-group chain then adds its Permission entries in the
        /// order written, and the import dependency list is built just before the one sub-group
        /// that uses it. Nothing is read back or checked, so the uniqueness of IDs and names
        /// depends on the constants and literals as written.
        /// </summary>
        public Permissions()
        {
            // The three top-level groups are added directly on the inherited model. The returned
            // values are kept in locals because sub-groups are attached to them, not to the model.
            // The group texts "DORDERA", "Asset Verification" and "PMS" are used as given, and the
            // local names do not appear in the tree.
            var budgetModuleGroup = AddPermissionGroup(new PermissionGroup("DORDERA", ""));
            var assetVerificationGroup = AddPermissionGroup(new PermissionGroup("Asset Verification", ""));
            var performanceManagementGroup = AddPermissionGroup(new PermissionGroup("PMS", ""));

            // The first sub-group under the "DORDERA" group. Each AddPermission call works on the
            // result of the previous one, so the four entries go into the group returned by
            // AddPermissionGroup. The third argument of each Permission is a short text, here
            // "Show", "Details" and two longer phrases; the fourth is empty.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("mSCOA", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MSCOA_VIEW, "MSCOA_VIEW", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MSCOA_VIEW_DETAILS, "MSCOA_VIEW_DETAILS", "Details", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MSCOA_ALWAYS_CREATE, "MSCOA_ALWAYS_CREATE", "Always able to create accounts", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MSCOA_ACCOUNT_MAPPING, "MSCOA_ACCOUNT_MAPPING", "Map accounts between SCOA versions", ""));

            // Entries are added ALL, EDIT, VIEW, DELETE, which differs from the ALL, VIEW, EDIT,
            // DELETE order of the constant declarations. The sub-groups from "Area" through "KPA",
            // and the later "SO", "IUDF" and "MTSF" ones, use the same ALL, EDIT, VIEW, DELETE
            // order.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Funding grants", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(FUNDING_GRANT_ALL, "FUNDING_GRANT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(FUNDING_GRANT_EDIT, "FUNDING_GRANT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(FUNDING_GRANT_VIEW, "FUNDING_GRANT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(FUNDING_GRANT_DELETE, "FUNDING_GRANT_DELETE", "Delete", ""));

            // A two-entry sub-group. Neither entry follows the quartet pattern, and each has its
            // own short text.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Database validation", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DATABASE_VALIDATION, "DATABASE_VALIDATION", "Perform database validation", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DATABASE_BACKUP, "DATABASE_BACKUP", "Backup database", ""));

            // Same four-entry shape as "Funding grants", registered under the "DORDERA" group.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Area", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(AREA_ALL, "AREA_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(AREA_EDIT, "AREA_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(AREA_VIEW, "AREA_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(AREA_DELETE, "AREA_DELETE", "Delete", ""));

            // Same ALL, EDIT, VIEW, DELETE shape. The group text and the name strings here are the
            // bare constant prefix.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("B2B", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(B2B_ALL, "B2B_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(B2B_EDIT, "B2B_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(B2B_VIEW, "B2B_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(B2B_DELETE, "B2B_DELETE", "Delete", ""));

            // Holds only the ACCOUNT_TYPE_VIREMENT_ALLOWED_ quartet. The VIREMENTS_ entries go
            // into a separate "Virements" sub-group further down.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Account type virement allowed", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACCOUNT_TYPE_VIREMENT_ALLOWED_ALL, "ACCOUNT_TYPE_VIREMENT_ALLOWED_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACCOUNT_TYPE_VIREMENT_ALLOWED_EDIT, "ACCOUNT_TYPE_VIREMENT_ALLOWED_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACCOUNT_TYPE_VIREMENT_ALLOWED_VIEW, "ACCOUNT_TYPE_VIREMENT_ALLOWED_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACCOUNT_TYPE_VIREMENT_ALLOWED_DELETE, "ACCOUNT_TYPE_VIREMENT_ALLOWED_DELETE", "Delete", ""));

            // The first sub-group of the "PMS" top-level group. It holds the EMPLOYEE_ quartet, so
            // a lookup by group text finds employee rights under "Competency framework manager
            // link". The next three sub-groups follow the same four-entry ALL, EDIT, VIEW, DELETE
            // shape with their own constants.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Competency framework manager link", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EMPLOYEE_ALL, "EMPLOYEE_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EMPLOYEE_EDIT, "EMPLOYEE_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EMPLOYEE_VIEW, "EMPLOYEE_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EMPLOYEE_DELETE, "EMPLOYEE_DELETE", "Delete", ""));
            // Holds the COMPETENCY_FRAMEWORK_PANEL_LINK_ quartet in ALL, EDIT, VIEW, DELETE order.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Competency framework panel link", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_FRAMEWORK_PANEL_LINK_ALL, "COMPETENCY_FRAMEWORK_PANEL_LINK_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_FRAMEWORK_PANEL_LINK_EDIT, "COMPETENCY_FRAMEWORK_PANEL_LINK_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_FRAMEWORK_PANEL_LINK_VIEW, "COMPETENCY_FRAMEWORK_PANEL_LINK_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_FRAMEWORK_PANEL_LINK_DELETE, "COMPETENCY_FRAMEWORK_PANEL_LINK_DELETE", "Delete", ""));
            // "Competency rating" and "Competency rating batch" are two separate sub-groups with
            // separate constants. Rights on single ratings and on batches are therefore granted
            // independently.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Competency rating", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_ALL, "COMPETENCY_RATING_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_EDIT, "COMPETENCY_RATING_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_VIEW, "COMPETENCY_RATING_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_DELETE, "COMPETENCY_RATING_DELETE", "Delete", ""));
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Competency rating batch", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_BATCH_ALL, "COMPETENCY_RATING_BATCH_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_BATCH_EDIT, "COMPETENCY_RATING_BATCH_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_BATCH_VIEW, "COMPETENCY_RATING_BATCH_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATING_BATCH_DELETE, "COMPETENCY_RATING_BATCH_DELETE", "Delete", ""));

            // Back under the "DORDERA" group. The "PMS" sub-groups above and these are interleaved
            // in the source, but each call names its parent explicitly, so the interleaving does
            // not change which parent a sub-group lands in.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Department", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DEPARTMENT_ALL, "DEPARTMENT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DEPARTMENT_EDIT, "DEPARTMENT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DEPARTMENT_VIEW, "DEPARTMENT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DEPARTMENT_DELETE, "DEPARTMENT_DELETE", "Delete", ""));

            // Standard four-entry sub-group for the IDP_ constants.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("IDP", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IDP_ALL, "IDP_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IDP_EDIT, "IDP_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IDP_VIEW, "IDP_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IDP_DELETE, "IDP_DELETE", "Delete", ""));

            // Standard four-entry sub-group for the KPA_ constants.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("KPA", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPA_ALL, "KPA_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPA_EDIT, "KPA_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPA_VIEW, "KPA_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPA_DELETE, "KPA_DELETE", "Delete", ""));

            // "RATING" and "KPI TYPE" are each a sub-group with exactly one entry. The chain still
            // goes through AddPermissionGroup, so each lone permission sits one level down like
            // the rest.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("RATING", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(RATING_SUBMIT, "RATING_SUBMIT", "Able to rate", ""));
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI TYPE", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_TYPE_EDIT, "KPI_TYPE_EDIT", "Edit KPI types", ""));
            // Among all the PermissionGroup constructions here, this is the only one with a
            // non-empty second argument. The three entries use plain-language short texts rather
            // than the Show/Edit/View/Delete set.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Risk management", "Risk mangement"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIEW_RISKS, "VIEW_RISKS", "View risks", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MANAGE_RISKS, "MANAGE_RISKS", "Manage risks", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELETE_RISKS, "DELETE_RISKS", "Delete risks", ""));
            // Five entries with full-sentence short texts. The ALL/OWN pairs are separate grants,
            // and ACTUAL_APPROVAL is independent of both.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("ACTUAL", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACTUAL_ALL_VIEW, "ACTUAL_ALL_VIEW", "Able to view all actuals", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACTUAL_ALL_EDIT, "ACTUAL_ALL_EDIT", "Able to edit all actuals", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACTUAL_OWN_VIEW, "ACTUAL_OWN_VIEW", "Able to view own actuals", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACTUAL_OWN_EDIT, "ACTUAL_OWN_EDIT", "Able to edit own actuals", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACTUAL_APPROVAL, "ACTUAL_APPROVAL", "Able to approve submitted actuals", ""));
            // Six entries: the KPI_ quartet in ALL, EDIT, VIEW, DELETE order, then KPI_COPY and
            // KPI_GET_ALL_ACTUALS.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_ALL, "KPI_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_EDIT, "KPI_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_VIEW, "KPI_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_DELETE, "KPI_DELETE", "Delete", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_COPY, "KPI_COPY", "Copy", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_GET_ALL_ACTUALS, "KPI_GET_ALL_ACTUALS", "Get all actuals", ""));
            // Four entries built from the KPI_ACCOUNT_ constants. Their first arguments are the
            // KPI_ACCOUNT_ values, which differ from the KPI_ values in the "KPI" sub-group, so
            // the two sub-groups do not share IDs.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI Account", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_ACCOUNT_ALL, "KPI_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_ACCOUNT_EDIT, "KPI_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_ACCOUNT_VIEW, "KPI_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_ACCOUNT_DELETE, "KPI_DELETE", "Delete", ""));
            // Standard four-entry sub-group for the KPI_CLASSIFICATION_ constants.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI Classification", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_CLASSIFICATION_ALL, "KPI_CLASSIFICATION_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_CLASSIFICATION_EDIT, "KPI_CLASSIFICATION_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_CLASSIFICATION_VIEW, "KPI_CLASSIFICATION_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_CLASSIFICATION_DELETE, "KPI_CLASSIFICATION_DELETE", "Delete", ""));
            // Built from the KPI_TEMPLATE_ constants. As with "KPI Account", the first arguments
            // are this set's own values, distinct from the "KPI" entries.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI Template", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_TEMPLATE_ALL, "KPI_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_TEMPLATE_EDIT, "KPI_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_TEMPLATE_VIEW, "KPI_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_TEMPLATE_DELETE, "KPI_DELETE", "Delete", ""));
            // Six entries, ordered ALL, VIEW, EDIT, DELETE, then two for panel membership. Adding
            // a user to a panel and removing one are separate grants.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("KPI Rating Panels", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_ALL, "KPI_PANEL_ALL", "Show panels", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_VIEW, "KPI_PANEL_VIEW", "View panels", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_EDIT, "KPI_PANEL_EDIT", "Edit panels", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_DELETE, "KPI_PANEL_DELETE", "Delete panels", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_ADD_USER, "KPI_PANEL_ADD_USER", "Add user to panel", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(KPI_PANEL_DELETE_USER, "KPI_PANEL_DELETE_USER", "Delete user from panel", ""));

            // Standard four entries for the SO_ constants. The ALL entry's short text ends with a
            // full stop, as in the "IUDF", "MTSF", "Opening balance" and "Virements" sub-groups.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("SO", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SO_ALL, "SO_ALL", "Show.", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SO_EDIT, "SO_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SO_VIEW, "SO_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SO_DELETE, "SO_DELETE", "Delete", ""));

            // Standard four-entry sub-group for the IUDF_ constants.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("IUDF", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IUDF_ALL, "IUDF_ALL", "Show.", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IUDF_EDIT, "IUDF_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IUDF_VIEW, "IUDF_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IUDF_DELETE, "IUDF_DELETE", "Delete", ""));

            // Standard four-entry sub-group for the MTSF_ constants.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("MTSF", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MTSF_ALL, "MTSF_ALL", "Show.", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MTSF_EDIT, "MTSF_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MTSF_VIEW, "MTSF_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MTSF_DELETE, "MTSF_DELETE", "Delete", ""));

            // Seven entries. After the quartet come APPROVE_ACCOUNTS and DELETE_ACCOUNTS, which
            // use the fourth argument for a longer explanation, and then EDIT_ACCOUNTS, even
            // though EDIT_ACCOUNTS is declared first among the three. The two explanations say
            // approval starts a workflow and deletion applies to fully approved accounts.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Opening balance", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_ALL, "OPENING_BALANCE_ALL", "Show.", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_EDIT, "OPENING_BALANCE_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_VIEW, "OPENING_BALANCE_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_DELETE, "OPENING_BALANCE_DELETE", "Delete", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_APPROVE_ACCOUNTS, "OPENING_BALANCE_APPROVE_ACCOUNTS", "Opening balance account approval", "This option will allow the user to start a workflow for the approval of the accounts"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_DELETE_ACCOUNTS, "OPENING_BALANCE_DELETE_ACCOUNTS", "Opening balance delete balance accounts", "This option will allow the user to delete fully approved accounts on this opening balance"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(OPENING_BALANCE_EDIT_ACCOUNTS, "OPENING_BALANCE_EDIT_ACCOUNTS", "Edit accounts", ""));

            // Fifteen entries, the largest sub-group: the ALL, EDIT, VIEW, DELETE quartet, then
            // SAVE_AS, then three account/budget edit grants plus the approved-accounts one. After
            // those come two approval grants, account deletion, starting a new budget type,
            // reopening approved budgets and switching the active budget. Four of them carry a
            // non-empty fourth argument describing the effect.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("SDBIP", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_ALL, "SDBIP_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_EDIT, "SDBIP_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_VIEW, "SDBIP_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_DELETE, "SDBIP_DELETE", "Delete", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_SAVE_AS, "SDBIP_SAVE_AS", "Save as", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_EDIT_ACCOUNT_DESCRIPTIONS, "SDBIP_EDIT_ACCOUNT_DESCRIPTIONS", "Edit Account descriptions", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_EDIT_ACCOUNTS, "SDBIP_EDIT_ACCOUNTS", "Edit Accounts", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_EDIT_APPROVED_ACCOUNTS, "SDBIP_EDIT_APPROVED_ACCOUNTS", "Edit approved accounts", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_EDIT_BUDGET, "SDBIP_EDIT_BUDGET", "Edit Budgets", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_ACCOUNT_APPROVAL, "SDBIP_ACCOUNT_APPROVAL", "SDBIP Account Approval", "This option will allow the user to start a workflow for the approval of the accounts"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_BUDGET_APPROVAL, "SDBIP_BUDGET_APPROVAL", "SDBIP Budget Approval", "This option will allow the user to start a workflow for the approval of the budgets"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_DELETE_ACCOUNTS, "SDBIP_DELETE_ACCOUNTS", "SDBIP Delete accounts", "This option will allow the user to delete fully approved accounts on this SDBIP"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_START_NEW_BUDGET_TYPE, "SDBIP_START_NEW_BUDGET_TYPE", "SDBIP start new budget type", "This option will allow the user to start a new budget type"))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_REOPEN_APPROVED_BUDGETS, "SDBIP_REOPEN_APPROVED_BUDGETS", "SDBIP reopen an already approved budgetType", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SDBIP_SWITCH_ACTIVE_BUDGET, "SDBIP_SWITCH_ACTIVE_BUDGET", "SDBIP switch approved budgets with the Evolution budget table", ""));

            // Twelve entries: eleven SETTINGS_ constants plus VIEW_AUDIT_LOGS, which is added
            // second. SETTINGS_GENERAL and SETTINGS_SCOA_VERSION are given the same short text, so
            // the two can only be told apart by their first two arguments.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Settings", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_GENERAL, "SETTINGS_GENERAL", "General", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIEW_AUDIT_LOGS, "VIEW_AUDIT_LOGS", "View audit logs", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_SCOA_VERSION, "SETTINGS_SCOA_VERSION", "General", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_SEGMENTS, "SETTINGS_SEGMENTS", "Segments", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_ERP_LOGIN, "SETTINGS_ERP_LOGIN", "ERP logins", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_WORKFLOWS, "SETTINGS_WORKFLOWS", "Workflows", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_VALIDATION_RULES, "SETTINGS_VALIDATION_RULES", "Validation rules", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_BUDGET_TYPES, "SETTINGS_BUDGET_TYPES", "Budget Types", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_MUNICIPAL_SETTINGS, "SETTINGS_MUNICIPAL_SETTINGS", "Municipal settings, in this section the demarcation code can be set", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_CONTRACT_RETENTION, "SETTINGS_CONTRACT_RETENTION", "Contract and Retentions", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_TAXTYPE_LINK, "SETTINGS_TAXTYPE_LINK", "Tax Type link", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SETTINGS_PMS, "SETTINGS_PMS", "PMS settings", ""));

            // A one-entry sub-group. USE_WORKFLOWS sits apart from SETTINGS_WORKFLOWS, which is
            // registered in "Settings", so using workflows and configuring them are separate
            // grants.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Workflows", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(USE_WORKFLOWS, "USE_WORKFLOWS", "Use workflows", ""));

            // Three report entries with no quartet. Each REPORTS_ constant stands alone.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Reports", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(REPORTS_OLD_NEW, "REPORTS_OLD_NEW", "Old/New", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(REPORTS_SCOA, "REPORTS_SCOA", "SCOA", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(REPORTS_SCOA_MASTER_DETAIL, "REPORTS_SCOA_MASTER_DETAIL", "SCOA master detail", ""));

            // Six entries under "Virements". The first arguments are the VIREMENTS_ constants, so
            // these IDs are distinct from those in the "SO" sub-group. The two extra entries, for
            // transfers between periods and for approval, follow the quartet.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Virements", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_ALL, "SO_ALL", "Show.", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_EDIT, "SO_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_VIEW, "SO_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_DELETE, "SO_DELETE", "Delete", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_TRANSFER_DIFFERENT_PERIODS, "VIREMENTS_TRANSFER_DIFFERENT_PERIODS", "Allows the user to make a virement between two different periods", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VIREMENTS_APPROVAL, "VIREMENTS_APPROVAL", "Allows the user to approve the virements", ""));

            // Three DMS entries, for settings, download and upload. Each is a separate grant.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("DMS", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DMS_SETTINGS, "DMS_SETTINGS", "Adjust settings", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DMS_DOWNLOAD, "DMS_DOWNLOAD", "Download files", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DMS_UPLOAD, "DMS_UPLOAD", "Upload files", ""));

            // Six entries mixing two overview-viewing grants with four bulk operations. Two of the
            // texts state that mass approval bypasses the workflows, so this sub-group's grants
            // act outside the approval paths granted elsewhere.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Overview", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ACCOUNT_OVERVIEW, "ACCOUNT_OVERVIEW", "View the account overview", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MASS_APPROVE_ACCOUNTS, "MASS_APPROVE_ACCOUNTS", "Allows the user to mass approve the accounts, do note that this functionality bypasses the workflows", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(BUDGET_TYPE_OVERVIEW, "BUDGET_TYPE_OVERVIEW", "View the budget type overview", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MASS_APPROVE_BUDGETS, "MASS_APPROVE_BUDGETS", "Allows the user to mass approve the budgets, do note that this functionality bypasses the workflows", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MASS_SWITCH_ACTIVE_BUDGETS, "MASS_SWITCH_ACTIVE_BUDGETS", "Allows the user to switch between active budgets within the ERP system", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(MASS_APPROVE_BUDGETS_CHANGE_CLEAR, "MASS_APPROVE_BUDGETS_CHANGE_CLEAR", "Allows the user to disable the clear budgets before approving", ""));

            // Five entries in the "PMS" branch. The calls add TEMPLATE_EDIT, EDIT, DELETE,
            // TEMPLATE_DELETE and TEMPLATE_DELETE_FORCE in that order. Per the texts, the FORCE
            // entry is the one for template periods that still have connections.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("PERIOD", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PERIOD_TEMPLATE_EDIT, "PERIOD_TEMPLATE_EDIT", "Able to edit the period template", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PERIOD_EDIT, "PERIOD_EDIT", "Able to edit the periods of a year", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PERIOD_DELETE, "PERIOD_DELETE", "Able to delete the periods of a year", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PERIOD_TEMPLATE_DELETE, "PERIOD_TEMPLATE_DELETE", "Able to delete periods from the template", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PERIOD_TEMPLATE_DELETE_FORCE, "PERIOD_TEMPLATE_DELETE_FORCE", "Able to delete periods from the template even though they have connections", ""));

            // "Segment Defaults" and "Category Defaults" both use ALL, VIEW, EDIT, DELETE order,
            // unlike the ALL, EDIT, VIEW, DELETE order of the earlier quartets.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Segment Defaults", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_DEFAULT_ALL, "SEGMENT_DEFAULT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_DEFAULT_VIEW, "SEGMENT_DEFAULT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_DEFAULT_EDIT, "SEGMENT_DEFAULT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_DEFAULT_DELETE, "SEGMENT_DEFAULT_DELETE", "Delete", ""));

            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Category Defaults", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(CATEGORY_DEFAULT_ALL, "CATEGORY_DEFAULT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(CATEGORY_DEFAULT_VIEW, "CATEGORY_DEFAULT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(CATEGORY_DEFAULT_EDIT, "CATEGORY_DEFAULT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(CATEGORY_DEFAULT_DELETE, "CATEGORY_DEFAULT_DELETE", "Delete", ""));

            // Four competency entries with no ALL. EDIT, RATE and VIEW are separate grants, and
            // COMPETENCY_EDIT_FORCE covers forced editing of competency groups.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("Competency", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_EDIT, "COMPETENCY_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_RATE, "COMPETENCY_RATE", "Rate", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_VIEW, "COMPETENCY_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(COMPETENCY_EDIT_FORCE, "COMPETENCY_EDIT_FORCE", "Force editing of competency groups", ""));

            // Ten entries, the five OWN grants followed by the five ALL grants, under the
            // "DORDERA" group. Each OWN/ALL pair is independent, so granting ADD_ALL does not add
            // ADD_OWN to anything here.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Delegation", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_OWN_VIEW, "DELEGATION_OWN_VIEW", "View own", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_OWN_ADD, "DELEGATION_OWN_ADD", "Add own", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_OWN_DELETE, "DELEGATION_OWN_DELETE", "Delete own", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_OWN_ACTIVATE, "DELEGATION_OWN_ACTIVATE", "Activate own", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_OWN_DEACTIVATE, "DELEGATION_OWN_DEACTIVATE", "Deactivate own", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_ALL_VIEW, "DELEGATION_ALL_VIEW", "View all", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_ALL_ADD, "DELEGATION_ALL_ADD", "Add all", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_ALL_DELETE, "DELEGATION_ALL_DELETE", "Delete all", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_ALL_ACTIVATE, "DELEGATION_ALL_ACTIVATE", "Activate all", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(DELEGATION_ALL_DEACTIVATE, "DELEGATION_ALL_DEACTIVATE", "Deactivate all", ""));

            // The first of seven sub-groups under the "Asset Verification" top-level group. It
            // uses ALL, VIEW, EDIT, DELETE order, as do the six that follow.
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Asset Comment", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_COMMENT_ALL, "ASSET_COMMENT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_COMMENT_VIEW, "ASSET_COMMENT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_COMMENT_EDIT, "ASSET_COMMENT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_COMMENT_DELETE, "ASSET_COMMENT_DELETE", "Delete", ""));
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Asset State", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_STATE_ALL, "ASSET_STATE_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_STATE_VIEW, "ASSET_STATE_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_STATE_EDIT, "ASSET_STATE_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_STATE_DELETE, "ASSET_STATE_DELETE", "Delete", ""));
            // This sub-group has the same text, "Asset Verification", as its top-level parent. The
            // two are different objects at different levels.
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Asset Verification", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_VERIFICATION_ALL, "ASSET_VERIFICATION_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_VERIFICATION_VIEW, "ASSET_VERIFICATION_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_VERIFICATION_EDIT, "ASSET_VERIFICATION_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_VERIFICATION_DELETE, "ASSET_VERIFICATION_DELETE", "Delete", ""));
            // The job and run sub-groups hold separate quartets, so rights over verification jobs
            // and over individual runs are granted independently.
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Verification job", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_JOB_ALL, "VERIFICATION_JOB_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_JOB_VIEW, "VERIFICATION_JOB_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_JOB_EDIT, "VERIFICATION_JOB_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_JOB_DELETE, "VERIFICATION_JOB_DELETE", "Delete", ""));
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Verification run", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_RUN_ALL, "VERIFICATION_RUN_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_RUN_VIEW, "VERIFICATION_RUN_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_RUN_EDIT, "VERIFICATION_RUN_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(VERIFICATION_RUN_DELETE, "VERIFICATION_RUN_DELETE", "Delete", ""));
            // The EXCEPTION_LOG_ quartet goes under the "Asset Verification" top-level group.
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Exception log", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EXCEPTION_LOG_ALL, "EXCEPTION_LOG_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EXCEPTION_LOG_VIEW, "EXCEPTION_LOG_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EXCEPTION_LOG_EDIT, "EXCEPTION_LOG_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(EXCEPTION_LOG_DELETE, "EXCEPTION_LOG_DELETE", "Delete", ""));
            // The last sub-group in the "Asset Verification" branch, with the standard ALL, VIEW,
            // EDIT, DELETE entries for attachments.
            assetVerificationGroup.AddPermissionGroup(new PermissionGroup("Asset Attachment", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_ATTACHMENT_ALL, "ASSET_ATTACHMENT_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_ATTACHMENT_VIEW, "ASSET_ATTACHMENT_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_ATTACHMENT_EDIT, "ASSET_ATTACHMENT_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(ASSET_ATTACHMENT_DELETE, "ASSET_ATTACHMENT_DELETE", "Delete", ""));

            // The last sub-group in the "PMS" branch, with two entries. Per their texts, viewing
            // and approving or rejecting submitted actuals and ratings are separate grants.
            performanceManagementGroup.AddPermissionGroup(new PermissionGroup("PMS Review Permissions", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PMS_REVIEW_VIEW, "PMS_REVIEW_VIEW", "Allows PMS department to view actuals and ratings", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(PMS_REVIEW_APPROVE, "PMS_REVIEW_APPROVE", "Allow PMS department to approve and reject submitted actuals and ratings", ""));

            // Standard four entries in ALL, VIEW, EDIT, DELETE order for segment links, under the
            // "DORDERA" group.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Segment Links", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_LINK_ALL, "SEGMENT_LINK_ALL", "Show", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_LINK_VIEW, "SEGMENT_LINK_VIEW", "View", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_LINK_EDIT, "SEGMENT_LINK_EDIT", "Edit", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_LINK_DELETE, "SEGMENT_LINK_DELETE", "Delete", ""));

            // A one-entry sub-group whose only grant is the SEGMENT_SETTING_UPDATE entry.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Segment Setting", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(SEGMENT_SETTING_UPDATE, "SEGMENT_SETTING_UPDATE", "Update", ""));

            // A one-entry sub-group. Its fourth argument explains that the grant allows extra
            // options on workflows; the short text repeats the group text.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Workflow extension", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(WORKFLOW_EXTENSION, "WORKFLOW_EXTENSION", "Workflow extension", "Allows extra options on workflows"));

            // One list is built here, holding IMPORT_GENERAL, and passed as the fifth argument to
            // four Permission constructors below. Adding a constant to this initializer changes
            // what is passed for every one of the four import entries at once. The list has to
            // exist before the "Imports" chain runs, which is why it is declared just above it.
            var uploadDependencies = new List<string>
            {
                IMPORT_GENERAL
            };
            // Five entries. IMPORT_GENERAL uses the four-argument constructor and comes first. The
            // four specific imports, for accounts, budgets, actuals and the submission file, use
            // the five-argument form with the shared list naming IMPORT_GENERAL. This is the only
            // place in the constructor where a dependency argument is supplied.
            budgetModuleGroup.AddPermissionGroup(new PermissionGroup("Imports", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IMPORT_GENERAL, "IMPORT_GENERAL", "Import general", ""))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IMPORT_ACCOUNTS, "IMPORT_ACCOUNTS", "Import accounts", "", uploadDependencies))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IMPORT_BUDGETS, "IMPORT_BUDGETS", "Import budgets", "", uploadDependencies))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IMPORT_ACTUALS, "IMPORT_ACTUALS", "Import actuals", "", uploadDependencies))
                .AddPermission(new ElriDex.UserModule.Models.Permission.Permission(IMPORT_NT_SUBMISSION, "IMPORT_NT_SUBMISSION", "Import nt submission file", "", uploadDependencies));
        }
    }
}

#pragma warning restore CS1591
