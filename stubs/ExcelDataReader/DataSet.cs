// Stand-in for ExcelDataReader.DataSet (not served): reads every sheet of an IExcelDataReader into a DataSet, the first row as the header when asked.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    public class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// The reader is not reset here, so reading starts from its current sheet and leaves it
        /// after the last one; ExcelDataReader's own AsDataSet resets the reader before and after
        /// reading.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader, ExcelDataSetConfiguration configuration = null)
        {
            var dataSet = new DataSet();
            do
            {
                var tableConfiguration = configuration?.ConfigureDataTable?.Invoke(reader) ?? new ExcelDataTableConfiguration();
                var table = new DataTable(reader.Name);
                var first = true;
                while (reader.Read())
                {
                    if (first)
                    {
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            var name = tableConfiguration.UseHeaderRow ? Convert.ToString(reader.GetValue(i)) : null;
                            table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? "Column" + i : name, typeof(object));
                        }
                        first = false;
                        if (tableConfiguration.UseHeaderRow)
                            continue;
                    }
                    var row = table.NewRow();
                    for (var i = 0; i < reader.FieldCount && i < table.Columns.Count; i++)
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                dataSet.Tables.Add(table);
            }
            while (reader.NextResult());
            return dataSet;
        }
    }
}
