/*
 * Migration lifecycle events, each carrying a string: before start, start and complete.
 */
using System;

namespace ValroNex.Common
{
    public interface MigrationEvents
    {
        event Action<string> onMigrationBeforeStart;
        event Action<string> onMigrationStart;
        event Action<string> onMigrationComplete;
    }
}
