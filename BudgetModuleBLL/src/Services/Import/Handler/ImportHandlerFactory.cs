/*
 * Maps an ImportType to the handler that processes that kind of import, giving each handler the
 * shared core.
 */
using Lordenix;
using BudgetModuleModels.Enums;

namespace BudgetModule.BLL.Services.Import.Handler
{
    public static class ImportHandlerFactory
    {
        public static IImportHandler GetHandler(ImportType type, LordenixCore Core)
        {
            switch (type)
            {
                case ImportType.SDBIP:
                    return new AccountImportHandler(Core);
                case ImportType.Budget:
                    return new BudgetImportHandler(Core);
                case ImportType.Actual:
                    return new ActualImportHandler(Core);
                case ImportType.NTSubmission:
                    return new NTSubmissionImportHandler(Core);
                // Any other ImportType yields null, so callers must check the result before using
                // it.
                default:
                    return null;
            }
        }
    }
}
