/*
 * Kinds of diagnostic, numbered to match the type codes the stored procedures write.
 */
using System;

namespace Diagnostics.BLL.Enums
{
    public enum DiagnosticType
    {
        Query = 1,
        Action = 2
    }
}
