// Stand-in for an EF6 SQLite provider's SQL generation: turns the command trees of this
// program's seeding jobs (queries, inserts, updates) into SQLite over Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using Mono.Data.Sqlite;

namespace Stubs.Sqlite
{
    /// <summary>
    /// Each relational node becomes a sub-SELECT whose columns are named by the flattened member
    /// paths of its element type (a join row {Extent1, Extent2} gives "Extent1.Id", "Extent2.Id", ...);
    /// a collection of primitives has the one column "C". Every value goes in as a parameter.
    /// </summary>
    class SqliteSqlGenerator
    {
        readonly SqliteCommand command;
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>();
        int aliasCount;

        public SqliteSqlGenerator(SqliteCommand command)
        {
            this.command = command;
        }

        public void Generate(DbCommandTree tree)
        {
            foreach (var parameter in tree.Parameters)
                command.Parameters.Add(new SqliteParameter { ParameterName = parameter.Key });
            // Only queries, inserts and updates without a returning clause get SQL in this stub; a
            // delete, a function command or an update that reads values back throws
            // NotSupportedException, while the System.Data.SQLite EF6 provider generates SQL for
            // each of these.
            if (tree is DbQueryCommandTree query)
                command.CommandText = Relation(query.Query);
            else if (tree is DbInsertCommandTree insert)
                command.CommandText = Insert(insert);
            else if (tree is DbUpdateCommandTree update && update.Returning == null)
                command.CommandText = Update(update);
            else
                throw new NotSupportedException("SQLite stand-in: " + tree.CommandTreeKind + " command");
        }

        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static string TableName(EntitySetBase set)
        {
            return (string)set.MetadataProperties["Table"].Value ?? set.Name;
        }

        // ---- modification commands

        string Insert(DbInsertCommandTree tree)
        {
            string table = Target(tree.Target);
            var sets = tree.SetClauses.Cast<DbSetClause>().ToList();
            string sql = sets.Count == 0 ? "INSERT INTO " + table + " DEFAULT VALUES"
                : "INSERT INTO " + table + " (" + string.Join(", ", sets.Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name))) +
                  ") VALUES (" + string.Join(", ", sets.Select(s => Scalar(s.Value))) + ")";
            if (tree.Returning != null)
                sql += ";\nSELECT " + Columns(tree.Returning) + " FROM " + table + " WHERE rowid = last_insert_rowid()";
            return sql;
        }

        string Update(DbUpdateCommandTree tree)
        {
            string table = Target(tree.Target);
            return "UPDATE " + table + " SET " +
                   string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(s => Quote(((DbPropertyExpression)s.Property).Property.Name) + " = " + Scalar(s.Value))) +
                   " WHERE " + Scalar(tree.Predicate);
        }

        string Target(DbExpressionBinding target)
        {
            string table = Quote(TableName(((DbScanExpression)target.Expression).Target));
            aliases[target.VariableName] = table;
            return table;
        }

        // ---- relational nodes: each gives a SELECT

        string Relation(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression scan:
                    return "SELECT " + string.Join(", ", ((EntityType)scan.Target.ElementType).Properties.Select(p => Quote(p.Name))) +
                           " FROM " + Quote(TableName(scan.Target));
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From(filter.Input) + " WHERE " + Scalar(filter.Predicate);
                case DbProjectExpression project:
                    return Project(project, "");
                case DbSortExpression sort:
                    return "SELECT * FROM " + From(sort.Input) + OrderBy(sort.SortOrder);
                case DbLimitExpression limit:
                    string clause = " LIMIT " + Scalar(limit.Limit);
                    if (limit.Argument is DbSortExpression sorted)
                        return "SELECT * FROM " + From(sorted.Input) + OrderBy(sorted.SortOrder) + clause;
                    if (limit.Argument is DbProjectExpression projected)
                        return Project(projected, clause);
                    return "SELECT * FROM (" + Relation(limit.Argument) + ")" + clause;
                case DbSkipExpression skip:
                    return "SELECT * FROM " + From(skip.Input) + OrderBy(skip.SortOrder) + " LIMIT -1 OFFSET " + Scalar(skip.Count);
                case DbJoinExpression join:
                    return Join(e, new[] { join.Left, join.Right }, JoinKind(e.ExpressionKind), join.JoinCondition);
                case DbCrossJoinExpression cross:
                    return Join(e, cross.Inputs, " CROSS JOIN ", null);
                case DbGroupByExpression group:
                    return GroupBy(group);
                case DbDistinctExpression distinct:
                    return "SELECT DISTINCT * FROM (" + Relation(distinct.Argument) + ")";
                case DbUnionAllExpression union:
                    return "SELECT * FROM (" + Relation(union.Left) + ") UNION ALL SELECT * FROM (" + Relation(union.Right) + ")";
                case DbNewInstanceExpression collection when collection.ResultType.EdmType is CollectionType:
                    if (collection.Arguments.Count == 0)
                        throw new NotSupportedException("SQLite stand-in: empty collection");
                    return string.Join(" UNION ALL ", collection.Arguments.Select(a => "SELECT " + Columns(a)));
                default:
                    throw new NotSupportedException("SQLite stand-in: relational node " + e.ExpressionKind);
            }
        }

        // A projection over a sort keeps the ORDER BY at its own level, where it holds.
        string Project(DbProjectExpression project, string limit)
        {
            string from, order = "";
            if (project.Input.Expression is DbSortExpression sort)
            {
                from = From(sort.Input);
                aliases[project.Input.VariableName] = aliases[sort.Input.VariableName];
                order = OrderBy(sort.SortOrder);
            }
            else
                from = From(project.Input);
            return "SELECT " + Columns(project.Projection) + " FROM " + from + order + limit;
        }

        string From(DbExpressionBinding input)
        {
            return From(input.Expression, input.VariableName);
        }

        string From(DbExpression input, string variable)
        {
            string alias = "t" + aliasCount++;
            string sql = "(" + Relation(input) + ") AS " + alias;
            aliases[variable] = alias;
            return sql;
        }

        string OrderBy(IList<DbSortClause> keys)
        {
            return " ORDER BY " + string.Join(", ", keys.Select(k => Scalar(k.Expression) + (k.Ascending ? "" : " DESC")));
        }

        static string JoinKind(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.InnerJoin: return " INNER JOIN ";
                case DbExpressionKind.LeftOuterJoin: return " LEFT OUTER JOIN ";
                default: throw new NotSupportedException("SQLite stand-in: " + kind);
            }
        }

        // The join's row has one member per input; each input's columns get that member's name in front.
        string Join(DbExpression join, IList<DbExpressionBinding> inputs, string kind, DbExpression condition)
        {
            var members = RowMembers(((CollectionType)join.ResultType.EdmType).TypeUsage);
            var froms = inputs.Select(From).ToList();
            var columns = new List<string>();
            for (int i = 0; i < inputs.Count; i++)
                foreach (var path in Paths(members[i].TypeUsage))
                    columns.Add(aliases[inputs[i].VariableName] + "." + Quote(ColumnName(path)) + " AS " + Quote(Append(members[i].Name, path)));
            return "SELECT " + string.Join(", ", columns) + " FROM " + string.Join(kind, froms) +
                   (condition == null ? "" : " ON " + Scalar(condition));
        }

        string GroupBy(DbGroupByExpression group)
        {
            string from = From(group.Input.Expression, group.Input.VariableName);
            aliases[group.Input.GroupVariableName] = aliases[group.Input.VariableName];
            var members = RowMembers(((CollectionType)group.ResultType.EdmType).TypeUsage);
            var columns = new List<string>();
            var keys = new List<string>();
            for (int i = 0; i < group.Keys.Count; i++)
                foreach (var c in Flatten(group.Keys[i], members[i].Name))
                {
                    keys.Add(c.Value);
                    columns.Add(c.Value + " AS " + Quote(c.Key));
                }
            for (int i = 0; i < group.Aggregates.Count; i++)
                columns.Add(Aggregate((DbFunctionAggregate)group.Aggregates[i]) + " AS " + Quote(members[group.Keys.Count + i].Name));
            return "SELECT " + string.Join(", ", columns) + " FROM " + from + (keys.Count == 0 ? "" : " GROUP BY " + string.Join(", ", keys));
        }

        string Aggregate(DbFunctionAggregate aggregate)
        {
            string name = aggregate.Function.Name.ToUpperInvariant();
            if (name == "BIGCOUNT")
                name = "COUNT";
            if (name != "COUNT" && name != "SUM" && name != "MIN" && name != "MAX" && name != "AVG")
                throw new NotSupportedException("SQLite stand-in: aggregate " + aggregate.Function.Name);
            return name + "(" + (aggregate.Distinct ? "DISTINCT " : "") + string.Join(", ", aggregate.Arguments.Select(Scalar)) + ")";
        }

        // ---- columns and paths

        string Columns(DbExpression e)
        {
            return string.Join(", ", Flatten(e, "").Select(c => c.Value + " AS " + Quote(ColumnName(c.Key))));
        }

        // The (path, SQL) pairs of an expression: one for a primitive, one per column for a row or entity.
        List<KeyValuePair<string, string>> Flatten(DbExpression e, string prefix)
        {
            var result = new List<KeyValuePair<string, string>>();
            if (e.ResultType.EdmType is PrimitiveType)
                result.Add(new KeyValuePair<string, string>(prefix, Scalar(e)));
            else if (e is DbNewInstanceExpression instance)
            {
                var members = RowMembers(instance.ResultType);
                for (int i = 0; i < members.Count; i++)
                    result.AddRange(Flatten(instance.Arguments[i], Append(prefix, members[i].Name)));
            }
            else
            {
                string alias, path = Path(e, out alias);
                foreach (var sub in Paths(e.ResultType))
                    result.Add(new KeyValuePair<string, string>(Append(prefix, sub),
                        e is DbNullExpression ? "NULL" : alias + "." + Quote(ColumnName(Append(path, sub)))));
            }
            return result;
        }

        // The member path of a variable or property chain, and the alias of its variable.
        string Path(DbExpression e, out string alias)
        {
            switch (e)
            {
                case DbVariableReferenceExpression variable:
                    alias = aliases[variable.VariableName];
                    return "";
                case DbPropertyExpression property:
                    return Append(Path(property.Instance, out alias), property.Property.Name);
                case DbNullExpression _:
                    alias = null;
                    return "";
                default:
                    throw new NotSupportedException("SQLite stand-in: reference " + e.ExpressionKind);
            }
        }

        static List<string> Paths(TypeUsage type)
        {
            if (type.EdmType is PrimitiveType)
                return new List<string> { "" };
            return RowMembers(type).SelectMany(m => Paths(m.TypeUsage).Select(p => Append(m.Name, p))).ToList();
        }

        static List<EdmMember> RowMembers(TypeUsage type)
        {
            return ((StructuralType)type.EdmType).Members.Where(m => m is EdmProperty).ToList();
        }

        static string Append(string prefix, string name)
        {
            return prefix.Length == 0 ? name : name.Length == 0 ? prefix : prefix + "." + name;
        }

        static string ColumnName(string path)
        {
            return path.Length == 0 ? "C" : path;
        }

        // ---- scalar expressions

        string Scalar(DbExpression e)
        {
            switch (e)
            {
                case DbPropertyExpression _:
                case DbVariableReferenceExpression _:
                    string alias, path = Path(e, out alias);
                    return alias + "." + Quote(ColumnName(path));
                case DbConstantExpression constant:
                    string name = "c" + command.Parameters.Count;
                    command.Parameters.Add(new SqliteParameter { ParameterName = name, Value = constant.Value });
                    return "@" + name;
                case DbParameterReferenceExpression parameter:
                    return "@" + parameter.ParameterName;
                case DbNullExpression _:
                    return "NULL";
                case DbComparisonExpression compare:
                    return "(" + Scalar(compare.Left) + Comparison(e.ExpressionKind) + Scalar(compare.Right) + ")";
                case DbArithmeticExpression arithmetic:
                    if (e.ExpressionKind == DbExpressionKind.UnaryMinus)
                        return "(-" + Scalar(arithmetic.Arguments[0]) + ")";
                    return "(" + Scalar(arithmetic.Arguments[0]) + Arithmetic(e.ExpressionKind) + Scalar(arithmetic.Arguments[1]) + ")";
                case DbAndExpression and:
                    return "(" + Scalar(and.Left) + " AND " + Scalar(and.Right) + ")";
                case DbOrExpression or:
                    return "(" + Scalar(or.Left) + " OR " + Scalar(or.Right) + ")";
                case DbNotExpression not:
                    return "(NOT " + Scalar(not.Argument) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Scalar(isNull.Argument) + " IS NULL)";
                case DbInExpression inList:
                    return "(" + Scalar(inList.Item) + " IN (" + string.Join(", ", inList.List.Select(Scalar)) + "))";
                case DbLikeExpression like:
                    return "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern) +
                           (like.Escape is DbNullExpression ? "" : " ESCAPE " + Scalar(like.Escape)) + ")";
                case DbCaseExpression caseExpression:
                    return "(CASE" + string.Concat(caseExpression.When.Select((w, i) => " WHEN " + Scalar(w) + " THEN " + Scalar(caseExpression.Then[i]))) +
                           " ELSE " + Scalar(caseExpression.Else) + " END)";
                case DbCastExpression cast:
                    return Cast(Scalar(cast.Argument), ((PrimitiveType)cast.ResultType.EdmType).PrimitiveTypeKind);
                case DbIsEmptyExpression isEmpty:
                    return "(NOT EXISTS (" + Relation(isEmpty.Argument) + "))";
                case DbElementExpression element:
                    return "(" + Relation(element.Argument) + ")";
                // Function calls, including the canonical string, date and math functions, throw
                // here along with every other unlisted node, whereas the System.Data.SQLite EF6
                // provider translates canonical functions into SQLite expressions.
                default:
                    throw new NotSupportedException("SQLite stand-in: expression " + e.ExpressionKind);
            }
        }

        static string Comparison(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return " = ";
                case DbExpressionKind.NotEquals: return " <> ";
                case DbExpressionKind.LessThan: return " < ";
                case DbExpressionKind.LessThanOrEquals: return " <= ";
                case DbExpressionKind.GreaterThan: return " > ";
                default: return " >= ";
            }
        }

        static string Arithmetic(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Plus: return " + ";
                case DbExpressionKind.Minus: return " - ";
                case DbExpressionKind.Multiply: return " * ";
                case DbExpressionKind.Divide: return " / ";
                default: return " % ";
            }
        }

        static string Cast(string sql, PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean:
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64: return "CAST(" + sql + " AS INTEGER)";
                case PrimitiveTypeKind.Double:
                case PrimitiveTypeKind.Single: return "CAST(" + sql + " AS REAL)";
                case PrimitiveTypeKind.String: return "CAST(" + sql + " AS TEXT)";
                case PrimitiveTypeKind.Binary: return "CAST(" + sql + " AS BLOB)";
                default: return sql;
            }
        }
    }
}
