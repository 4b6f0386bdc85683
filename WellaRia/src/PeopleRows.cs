/*
 * Reads the extra person fields and their values from two stored procedures and returns each as a
 * typed array. Each method runs its procedure through Data.ExecuteCommandReturnReader, builds a
 * private ordinals helper from that reader once, then fills one new object per row through it. The
 * helper finds each column's position by name before the first Read, so the loop does no name
 * lookups per row. Both methods need a connection that is already open, and both close the reader
 * before building the array.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

using ApexBaseClasses;
using Apex32BitBOs;

namespace WellaRia
{
	/// <summary>
	/// Summary description for PersonCollection.
	/// </summary>
	public class PeopleRows
	{
        /// <summary>
        /// Holds the positions of the columns that make up one SecondaryPersonColumn, so they are
        /// found by name only once per result set.
        /// </summary>
        private class SecondaryPersonColumnOrdinals
        {
            private int m_iColumnNameOrdinal;
            private int m_iTypeIDOrdinal;
            private int m_iFieldIDOrdinal;

            /// <summary>
            /// GetOrdinal throws if any of the three named columns is missing, so a procedure that
            /// drops or renames one fails here before any row is read.
            /// </summary>
            public SecondaryPersonColumnOrdinals(IDataReader reader)
            {
                m_iColumnNameOrdinal = reader.GetOrdinal("Column Name");
                m_iTypeIDOrdinal = reader.GetOrdinal("TypeID");
                m_iFieldIDOrdinal = reader.GetOrdinal("FieldID");
            }

            /// <summary>
            /// GetString and GetInt32 do not convert nulls, so a row with a null in any of these
            /// columns throws instead of producing a partly filled object.
            /// </summary>
            public void FillObjectFromReader(SecondaryPersonColumn column, IDataReader reader)
            {
                column.ColumnName = reader.GetString(m_iColumnNameOrdinal);
                column.TypeID = (ReportTemplateFieldTypeEnum)reader.GetInt32(m_iTypeIDOrdinal);
                column.FieldID = reader.GetInt32(m_iFieldIDOrdinal);
            }
        }

        public static SecondaryPersonColumn[] ListSecondaryColumns(SqlConnection openConnection)
        {
            ArrayList list = new ArrayList();

            using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spPersonListSecondaryFields"))
            {
                // Created before the first Read because it needs only the reader's schema, not a
                // current row.
                PeopleRows.SecondaryPersonColumnOrdinals ordinals = new PeopleRows.SecondaryPersonColumnOrdinals(reader);

                while (reader.Read())
                {
                    SecondaryPersonColumn element = new SecondaryPersonColumn();
                    ordinals.FillObjectFromReader(element, reader);
                    list.Add(element);
                }
            }

            // No rows gives an empty array, never null.
            return (SecondaryPersonColumn[])list.ToArray(typeof(SecondaryPersonColumn));
        }

        /// <summary>
        /// Unlike the column helper, it exposes the Value position publicly so the caller reads
        /// Value itself after the fill.
        /// </summary>
        private class SecondaryPersonValueOrdinals
        {
            private int m_iTypeIDOrdinal;
            private int m_iFieldIDOrdinal;
            private int m_iPermissionOrdinal;
            public int ValueOrdinal;

            public SecondaryPersonValueOrdinals(IDataReader reader)
            {
                m_iTypeIDOrdinal = reader.GetOrdinal("TypeID");
                m_iFieldIDOrdinal = reader.GetOrdinal("FieldID");
                m_iPermissionOrdinal = reader.GetOrdinal("Permission");
                ValueOrdinal = reader.GetOrdinal("Value");
            }

            /// <summary>
            /// Sets only TypeID, FieldID and Permission; the caller must read Value afterwards or
            /// the object is returned without it.
            /// </summary>
            public void FillObjectFromReader(SecondaryPersonValue val, IDataReader reader)
            {
                val.TypeID = (ReportTemplateFieldTypeEnum)reader.GetInt32(m_iTypeIDOrdinal);
                val.FieldID = reader.GetInt32(m_iFieldIDOrdinal);
                val.Permission = (ReadWriteCreateDeleteEnum)reader.GetInt32(m_iPermissionOrdinal);
            }
        }

        public static SecondaryPersonValue[] ListSecondaryValues(SqlConnection openConnection, int batchID)
        {
            ArrayList list = new ArrayList();

            using (IDataReader reader = Data.ExecuteCommandReturnReader(openConnection, "spPersonListSecondaryText"))
            {
                PeopleRows.SecondaryPersonValueOrdinals ordinals = new PeopleRows.SecondaryPersonValueOrdinals(reader);

                while (reader.Read())
                {
                    SecondaryPersonValue val = new SecondaryPersonValue();
                    ordinals.FillObjectFromReader(val, reader);
                    // A null Value throws here because GetString does not return null for a
                    // database null.
                    val.Value = reader.GetString(ordinals.ValueOrdinal);
                    list.Add(val);
                }
            }

            return (SecondaryPersonValue[])list.ToArray(typeof(SecondaryPersonValue));
        }
	}
}
