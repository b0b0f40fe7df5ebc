// Stand-in: an adapter between System.Data.SQLite.EF6 1.0.115.5 and System.Data.SQLite 2.0.4,
// which NuGet serves together but which no longer fit in two places (see README).
// Everything else is handed on to the provider's own DbProviderServices.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite.EF6;
using System.Reflection;
using System.Runtime.Serialization;

namespace Stubs
{
    public class SQLiteServices : DbProviderServices
    {
        public static readonly SQLiteServices Instance = new SQLiteServices();
        static readonly DbProviderServices inner = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return inner.GetProviderManifestToken(connection);
        }

        // The provider's manifest constructor calls SQLiteConnection.ParseConnectionString, gone in 2.0.4:
        // build the manifest from its own XML without that constructor.
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            var type = typeof(SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest");
            var manifest = FormatterServices.GetUninitializedObject(type);
            var xml = type.GetMethod("GetProviderManifest", Any).Invoke(null, null);
            type.BaseType.GetConstructors(Any)[0].Invoke(manifest, new[] { xml });
            type.GetMethod("SetFromOptions", Any).Invoke(manifest, new object[] { null });
            return (DbProviderManifest)manifest;
        }

        // last_rows_affected() is defined only by the provider's own native library; stock SQLite calls it changes().
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
        {
            DbCommand command = inner.CreateCommandDefinition(manifest, tree).CreateCommand();
            command.CommandText = command.CommandText.Replace("last_rows_affected()", "changes()");
            return CreateCommandDefinition(command);
        }
    }
}
