// Stand-in for an EF6 SQLite provider: provider services (database creation, commands) over
// Mono.Data.Sqlite, written for this program's seeding jobs.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Stubs.Sqlite
{
    /// <summary>
    /// Registered in App.config for the invariant name Mono.Data.Sqlite. The database is the
    /// file named by Data Source; it exists once it is not empty.
    /// </summary>
    public class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "sqlite";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SqliteProviderManifest();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new SqliteCommand();
            new SqliteSqlGenerator(command).Generate(commandTree);
            return CreateCommandDefinition(command);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var file = new FileInfo(DataSource(connection));
            return file.Exists && file.Length > 0;
        }

        /// <summary>
        /// commandTimeout is ignored here, so the script runs with the command's default timeout.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            bool wasClosed = connection.State == System.Data.ConnectionState.Closed;
            if (wasClosed)
                connection.Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = DbCreateDatabaseScript(null, storeItemCollection);
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                if (wasClosed)
                    connection.Close();
            }
        }

        /// <summary>A CREATE TABLE per entity set, with its keys and the foreign keys of its associations.</summary>
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            var script = new List<string>();
            foreach (var container in storeItemCollection.GetItems<EntityContainer>())
            {
                var foreignKeys = container.BaseEntitySets.OfType<AssociationSet>()
                    .Where(a => a.ElementType.ReferentialConstraints.Count == 1)
                    .Select(a => new { Set = a, Constraint = a.ElementType.ReferentialConstraints[0] })
                    .ToList();
                foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
                {
                    var type = set.ElementType;
                    bool identity = type.KeyMembers.Count == 1 &&
                        ((EdmProperty)type.KeyMembers[0]).StoreGeneratedPattern == StoreGeneratedPattern.Identity;
                    var lines = type.Properties.Select(p => SqliteSqlGenerator.Quote(p.Name) + " " +
                        (identity && type.KeyMembers.Contains(p) ? "INTEGER PRIMARY KEY AUTOINCREMENT"
                                                                 : p.TypeUsage.EdmType.Name + (p.Nullable ? "" : " NOT NULL"))).ToList();
                    if (!identity)
                        lines.Add("PRIMARY KEY (" + Columns(type.KeyMembers.Select(m => m.Name)) + ")");
                    foreach (var fk in foreignKeys.Where(f => f.Set.AssociationSetEnds[f.Constraint.ToRole.Name].EntitySet == set))
                    {
                        var principal = fk.Set.AssociationSetEnds[fk.Constraint.FromRole.Name].EntitySet;
                        lines.Add("FOREIGN KEY (" + Columns(fk.Constraint.ToProperties.Select(p => p.Name)) + ") REFERENCES " +
                                  SqliteSqlGenerator.Quote(SqliteSqlGenerator.TableName(principal)) +
                                  " (" + Columns(fk.Constraint.FromProperties.Select(p => p.Name)) + ")");
                    }
                    script.Add("CREATE TABLE " + SqliteSqlGenerator.Quote(SqliteSqlGenerator.TableName(set)) +
                               " (\n  " + string.Join(",\n  ", lines) + "\n);");
                }
            }
            return string.Join("\n", script);
        }

        static string Columns(IEnumerable<string> names)
        {
            return string.Join(", ", names.Select(SqliteSqlGenerator.Quote));
        }

        static string DataSource(DbConnection connection)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            return (string)builder["Data Source"];
        }
    }
}
