/*
 * The ids of completed migrations are saved as this controller's data under the name "migrations".
 * The default state marks every configured id as done, which is why a new save runs none. Init
 * takes the Client migrations not yet recorded, in the order the settings list them, and leaves
 * the real work to the event handlers. Each id is recorded after its three events, and the state
 * is saved once at the end if any migration ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using UnityDI;

namespace ValroNex.Common
{
    public class MigrationState
    {
        public List<string> completed = new List<string>();
    }

    /// <summary>
    /// Runs the client migrations that a loaded save has not had yet (a new save needs none): for each,
    /// raises onMigrationBeforeStart, onMigrationStart and onMigrationComplete with its id.
    /// </summary>
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] { typeof(MigrationEvents), typeof(MigrationInfo) }, null)]
    public class MigrationController : DataController<MigrationState>, MigrationEvents, MigrationInfo
    {
        [Dependency]
        protected MigrationsSettings settings;

        public event Action<string> onMigrationBeforeStart = delegate { };
        public event Action<string> onMigrationStart = delegate { };
        public event Action<string> onMigrationComplete = delegate { };

        public List<MigrationsSettings.Migration> Migrations
        {
            get { return settings.migrations; }
        }

        protected override string componentName
        {
            get { return "migrations"; }
        }

        protected override MigrationState CreateDefaultState()
        {
            // Includes the ids of every migration type, not only Client.
            return new MigrationState { completed = Migrations.Select(m => m.id).ToList() };
        }

        protected override void Init()
        {
            // ToList fixes the pending set before the loop adds to Data.completed.
            var pending = Migrations.Where(m => m.type == MigrationType.Client && !Data.completed.Contains(m.id)).ToList();
            foreach (var migration in pending)
            {
                Log.Info("Migration {0}", migration.id);
                onMigrationBeforeStart(migration.id);
                onMigrationStart(migration.id);
                onMigrationComplete(migration.id);
                Data.completed.Add(migration.id);
            }

            // If nothing was pending, nothing is saved.
            if (pending.Count > 0)
            {
                Save();
            }
        }
    }
}
