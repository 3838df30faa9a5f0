/*
 * Writes inventory items through the SDK. Delete removes an item by id. Create and Update copy the
 * code and three descriptions onto an item, save it, store its id in StockLink and then pass the
 * model to SaveUdfs.
 */
namespace EvolutionLibrary._7._00.Services.StockItem
{
    using System;

    using EvolutionLibrary.Contracts.Exceptions;
    using EvolutionLibrary.Contracts.Models.StockItem;
    using EvolutionLibrary.Contracts.Services.StockItem;

    using Pastel.Evolution;

    public class StockItemService : BaseEvolutionStockItemService
    {
        public override long Delete(long id)
        {
            // The item constructor takes an int, so long ids outside that range are rejected
            // before the cast.
            if (id > int.MaxValue || id < int.MinValue)
            {
                throw new EvolutionLibraryArgumentOutOfRangeException(nameof(id),id, "Argument exceeds the allowed range for evolution");
            }
            var item = new InventoryItem((int) id);
            try
            {
                item.Delete();
                return id;
            }
            catch (Exception ex)
            {
                throw new EvolutionLibraryException("Error during deleting of stock item", ex);
            }
        }

        public override EvolutionStockItem Create(EvolutionStockItem model)
        {
            var item = new InventoryItem();
            // cExtDescription maps to Description_3 and Description_1 maps to Description.
            item.Description_3 = model.cExtDescription;
            item.Description_2 = model.Description_2;
            item.Description = model.Description_1;
            item.Code = model.Code;
            item.Save();
            // StockLink is set from the id of the saved item before the model goes to SaveUdfs.
            model.StockLink = item.ID;
            return SaveUdfs(model);
        }

        public override EvolutionStockItem Update(long id, EvolutionStockItem model)
        {
            // int.Parse throws OverflowException for ids outside the int range, and nothing here
            // wraps that error.
            var item = new InventoryItem(int.Parse(id.ToString()));
            item.Description_3 = model.cExtDescription;
            item.Description_2 = model.Description_2;
            item.Description = model.Description_1;
            item.Code = model.Code;
            item.Save();
            model.StockLink = item.ID;
            return SaveUdfs(model);
        }
    }
}
