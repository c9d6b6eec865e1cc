// Stand-in for an EF6 SQLite provider's manifest: the few store types the manufacturing model
// needs, written for this program's seeding jobs.
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Xml;

namespace Stubs.Sqlite
{
    /// <summary>Maps the model's types to SQLite store types and back.</summary>
    public class SqliteProviderManifest : DbXmlEnabledProviderManifest
    {
        const string Xml = @"<ProviderManifest Namespace=""SQLite"" xmlns=""http://schemas.microsoft.com/ado/2006/04/edm/providermanifest"">
  <Types>
    <Type Name=""int"" PrimitiveTypeKind=""Int32"" />
    <Type Name=""integer"" PrimitiveTypeKind=""Int64"" />
    <Type Name=""bit"" PrimitiveTypeKind=""Boolean"" />
    <Type Name=""real"" PrimitiveTypeKind=""Double"" />
    <Type Name=""datetime"" PrimitiveTypeKind=""DateTime"">
      <FacetDescriptions>
        <Precision Minimum=""0"" Maximum=""7"" DefaultValue=""7"" Constant=""false"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""nvarchar"" PrimitiveTypeKind=""String"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""2147483647"" DefaultValue=""2147483647"" Constant=""false"" />
        <Unicode DefaultValue=""true"" Constant=""true"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
    <Type Name=""varbinary"" PrimitiveTypeKind=""Binary"">
      <FacetDescriptions>
        <MaxLength Minimum=""1"" Maximum=""2147483647"" DefaultValue=""2147483647"" Constant=""false"" />
        <FixedLength DefaultValue=""false"" Constant=""true"" />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public SqliteProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            return WithLength(PrimitiveType.GetEdmPrimitiveType(kind), storeType);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            string name;
            switch (kind)
            {
                case PrimitiveTypeKind.Int32: name = "int"; break;
                case PrimitiveTypeKind.Int64: name = "integer"; break;
                case PrimitiveTypeKind.Boolean: name = "bit"; break;
                case PrimitiveTypeKind.Double: name = "real"; break;
                case PrimitiveTypeKind.DateTime: name = "datetime"; break;
                case PrimitiveTypeKind.String: name = "nvarchar"; break;
                case PrimitiveTypeKind.Binary: name = "varbinary"; break;
                // Kinds without an entry, such as Decimal, Guid, Int16 or Byte, throw here, where
                // a complete provider maps them to a store type.
                default: throw new NotSupportedException("SQLite stand-in: no store type for " + kind);
            }
            return WithLength(StoreTypeNameToStorePrimitiveType[name], edmType);
        }

        // Strings and binaries keep the MaxLength of the type they come from.
        static TypeUsage WithLength(PrimitiveType type, TypeUsage from)
        {
            Facet f;
            bool bounded = from.Facets.TryGetValue("MaxLength", false, out f) && !f.IsUnbounded && f.Value != null;
            switch (type.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    return bounded ? TypeUsage.CreateStringTypeUsage(type, true, false, (int)f.Value)
                                   : TypeUsage.CreateStringTypeUsage(type, true, false);
                case PrimitiveTypeKind.Binary:
                    return bounded ? TypeUsage.CreateBinaryTypeUsage(type, false, (int)f.Value)
                                   : TypeUsage.CreateBinaryTypeUsage(type, false);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(type);
            }
        }

        /// <summary>
        /// Throws for every kind of information; a full EF6 provider returns its store schema
        /// definition and mapping XML from this method.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException("SQLite stand-in: no schema information");
        }
    }
}
