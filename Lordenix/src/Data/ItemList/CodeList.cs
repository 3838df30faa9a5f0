/*
 * Defines two stored records, code lists and their items, linked through CodeListId, plus a
 * service that loads and saves a list together with its items. Save and SaveAsync first add the
 * list's stored items that are missing from Items. They then save the list through the base
 * service, and if that succeeds they stamp each item with the list's ID and save it. ValidateSave
 * rejects item codes that repeat when case is ignored. Delete only marks a list inactive, and item
 * queries drop inactive items unless told to keep them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Lordenix.DataAwareObject;
using Lordenix.Dependency;
using Lordenix.Helpers;
using Lordenix.Models;

namespace Lordenix.Data.ItemList
{
    [ExcludeFromCodeCoverage]
    [TableName("_as_CodeList")]
    public class CodeList : DataAwareObject.DataAwareObject
    {
        public CodeList() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public CodeList(LordenixCore core) : base(core)
        {
        }

        [Required]
        [Unique(ErrorMessage = "A codelist with this code already exists")]
        [SizeConstraint(32)]
        [MinLength(1, ErrorMessage = "Please enter a valid code, between 1 and 32 characters.")]
        [MaxLength(32, ErrorMessage = "Please enter a valid code, between 1 and 32 characters.")]
        public string Code { get; set; }

        [Required]
        [SizeConstraint(64)]
        [MinLength(1, ErrorMessage = "Please enter a valid name, between 1 and 64 characters.")]
        [MaxLength(64, ErrorMessage = "Please enter a valid name, between 1 and 64 characters.")]
        public string Name { get; set; }

        [SizeConstraint(256)]
        public string Description { get; set; }

        /// <summary>
        /// Not stored as a column; GetWithDetails fills it, and CodeListService.Save writes its
        /// items separately.
        /// </summary>
        [IgnoreProperty]
        [NotMapped]
        public List<CodeListItem> Items { get; set; }

        /// <summary>
        /// Null until set, so the getter reports a list as active until IsActive is set to false.
        /// </summary>
        private bool? isActive;

        [Required]
        public virtual bool IsActive
        {
            get { return isActive ?? true; }
            set { isActive = value; }
        }
    }

    [ExcludeFromCodeCoverage]
    [TableName("_as_CodeListItem")]
    public class CodeListItem : DataAwareObject.DataAwareObject
    {
        public CodeListItem() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public CodeListItem(LordenixCore core) : base(core)
        {
        }

        [Required]
        [SizeConstraint(32)]
        [MinLength(1, ErrorMessage = "Please enter a valid code, between 1 and 32 characters.")]
        [MaxLength(32, ErrorMessage = "Please enter a valid code, between 1 and 32 characters.")]
        public string Code { get; set; }

        [Required]
        [SizeConstraint(64)]
        [MinLength(1, ErrorMessage = "Please enter a valid name, between 1 and 64 characters.")]
        [MaxLength(64, ErrorMessage = "Please enter a valid name, between 1 and 64 characters.")]
        public string Name { get; set; }

        /// <summary>
        /// Holds the ID of the owning CodeList; SaveItems overwrites it with the saved list's ID.
        /// </summary>
        [Range(0, long.MaxValue)]
        public long CodeListId { get; set; }

        [SizeConstraint(64)]
        [MaxLength(64, ErrorMessage = "Please enter a valid external reference, between 0 and 64 characters.")]
        public string ExternalReference { get; set; }

        [SizeConstraint(256)]
        [MaxLength(256, ErrorMessage = "Please enter a valid comment, between 0 and 256 characters.")]
        public string Comment { get; set; }

        /// <summary>
        /// As in CodeList, an unset value reads as active.
        /// </summary>
        private bool? isActive;

        [Required]
        public virtual bool IsActive
        {
            get { return isActive ?? true; }
            set { isActive = value; }
        }
    }


    public class CodeListService : BaseService<CodeList>, ITransientDependency
    {
        public CodeListService(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// A failed Get is returned unchanged; otherwise Items is filled with all of the list's
        /// items, inactive ones included.
        /// </summary>
        public ActionResult<CodeList> GetWithDetails(long id)
        {
            var result = Get(id);

            if (!result)
                return result;

            result.Data.Items = this.GetCodeListItems(result.Data.ID, true).Data.ToList();

            return result;
        }

        /// <summary>
        /// Fetches every item with the given CodeListId and filters in memory. When
        /// includeDisabledItems is true, the condition passes every item; when false, only active
        /// items remain.
        /// </summary>
        internal ActionResult<IEnumerable<CodeListItem>> GetCodeListItems(long codeListId, bool includeDisabledItems)
        {
            return
                ActionResultHelpers.ReturnValid(new CodeListItem(Core).GetList<CodeListItem>(new Dictionary<string, object>() { { "CodeListId", codeListId } })
                    .Where(item => item.IsActive || includeDisabledItems).AsEnumerable());
        }

        public ActionResult<IEnumerable<CodeListItem>> GetItemsByCode(string code, bool includeDisabledItems)
        {
            // Takes the first list whose Code matches, and fails with a message when none does.
            var list = new CodeList(Core).GetList<CodeList>(new Dictionary<string, object>() { { nameof(CodeList.Code), code } })
                .FirstOrDefault();

            if (list == null)
                return ActionResultHelpers.ReturnFailedMessage<IEnumerable<CodeListItem>>(null, $"No code list found with code {code}");

            return ActionResultHelpers.ReturnValid(GetCodeListItems(list.ID, includeDisabledItems));
        }

        /// <summary>
        /// Returns null for a blank item code, an unknown list, or an item that ends without a
        /// positive ID. Otherwise it returns the item, with Name set to the same text as Code.
        /// </summary>
        public CodeListItem TryCreateNewCodeListItem(string codeListName, string itemCode)
        {
            if (string.IsNullOrWhiteSpace(itemCode))
                return null;

            var list = new CodeList(Core).GetList<CodeList>(new Dictionary<string, object>() { { nameof(CodeList.Code), codeListName } }).FirstOrDefault();

            if (list == null)
                return null;

            var item = new CodeListItem(Core)
            {
                Code = itemCode,
                Name = itemCode,
                CodeListId = list.ID,
                IsActive = true
            };

            // Matches on Code and CodeListId together, so the same code can exist in different
            // lists.
            item.SaveIfNotExists(new[] { nameof(CodeListItem.Code), nameof(CodeListItem.CodeListId) });

            if (item.ID <= 0)
                return null;

            return item;
        }

        public override ActionResult<CodeList> Save(CodeList data)
        {
            // For an existing list, stored items whose IDs are absent from Items are appended.
            // With Items holding IDs 5 and 0 and storage holding 5, 6 and 7, items 6 and 7 are
            // added, so Items then covers the whole list.
            if (data.ID > 0 && data.Items != null && data.Items.Any())
            {
                data.Items.AddRange(new CodeListItem(Core).GetList<CodeListItem>(new Dictionary<string, object>() { { "CodeListId", data.ID } })
                    .Where(item => !data.Items.Select(newItem => newItem.ID).Contains(item.ID)));
            }

            var result = base.Save(data);

            // Items are written only after the list saved successfully; a null Items leaves stored
            // items untouched.
            if (result.Valid && result.Data.Items != null)
                result = this.SaveItems(result);

            return result;
        }

        public async override Task<ActionResult<CodeList>> SaveAsync(CodeList data)
        {
            if (data.ID > 0 && data.Items != null && data.Items.Any())
            {
                data.Items.AddRange(new CodeListItem(Core).GetList<CodeListItem>(new Dictionary<string, object>() { { "CodeListId", data.ID } })
                    .Where(item => !data.Items.Select(newItem => newItem.ID).Contains(item.ID)));
            }

            var result = await base.SaveAsync(data);

            if (result.Valid && result.Data.Items != null)
                result = this.SaveItems(result);

            return result;
        }

        /// <summary>
        /// Stamps each item with the saved list's ID, so items of a newly created list get linked.
        /// The first failing item stops the loop, and items saved before it stay saved.
        /// </summary>
        ActionResult<CodeList> SaveItems(ActionResult<CodeList> result)
        {
            try
            {
                result.Data.Items.ForEach(item =>
                {
                    item.CodeListId = result.Data.ID;
                    item.Save();
                });
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedMessage(result.Data, "Code list is saved but could not save its item(s). Please try again later.", e);
            }
            return result;
        }

        public override ActionResult<CodeList> ValidateSave(CodeList data)
        {
            if (data.Items != null)
            {
                // Codes are lowercased before comparing, so "A1" and "a1" count as duplicates; the
                // message lists the lowercased codes.
                var itemCodes = data.Items.Select(item => item.Code.ToLower());

                // A count greater than the distinct count means at least one code occurs twice.
                if (itemCodes.Count() - itemCodes.Distinct().Count() > 0)
                {
                    var duplicateItems = itemCodes.GroupBy(item => item).Where(item => item.Count() > 1).Select(item => item.Key).ToList();

                    return ActionResultHelpers.ReturnFailedException<CodeList>(data, 
                        new ValidationException($"There are duplicate code list items with the following codes: '{string.Join(", ", duplicateItems)}'. If it does not seem duplicated, please refresh the code list, as it could be added by another user just now."));
                }
            }

            return base.ValidateSave(data);
        }

        /// <summary>
        /// A soft delete: the list row gets IsActive 0 and a fresh LastUpdateDate, its items are
        /// not changed, and the SQL is built from the table name and the numeric ID.
        /// </summary>
        public override ActionResult<CodeList> Delete(CodeList data)
        {
            try
            {
                Core.Database.Run(string.Format(
                @"UPDATE {0}
				Set IsActive = 0,
				LastUpdateDate = GETDATE()
				WHERE ID = {1}", data.TableName, data.ID));

                return ActionResultHelpers.ReturnValid(data);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedMessage(data, "Could not delete data. Please try again later.",
                    e);
            }
        }
    }
}
