/*
 * Exposes the list of migrations, typed as MigrationsSettings.Migration entries.
 */
using System.Collections.Generic;

namespace ValroNex.Common
{
    public interface MigrationInfo
    {
        List<MigrationsSettings.Migration> Migrations { get; }
    }
}
