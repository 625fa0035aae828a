/*
 * Keeps a copy of a layer table in the LayerManager user setting as XML. The constructor loads
 * that XML into a private table whose Dictionary and Color columns are held as strings.
 * Save(DataTable) checks the stored schema against the caller's table on the first call of each
 * instance, rebuilding an empty table if they differ, then merges the caller's rows by name and
 * writes everything back. TryInsert copies one stored row, matched on a key column, back into a
 * caller's table with strings turned into dictionaries and colours.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Core.Visualizers.LayerManager
{
    public class LayerManagerSettings
    {
        /// <summary>
        /// _isValid is set once the stored XML loads or CompareTables runs; _isTested is set only
        /// by CompareTables, so the first Save in each instance always runs the schema check.
        /// </summary>
        private bool _isValid;
        private bool _isTested;
        public bool IsValid => _isValid;

        private DataTable _table = new DataTable();

        /// <summary>
        /// An empty or malformed setting makes LoadXml or ReadXml throw; the error goes to the
        /// console and the object stays invalid with an empty table.
        /// </summary>
        public LayerManagerSettings()
        {
            _isValid = false;
            _isTested = false;
            try
            {
                var x = new XmlDocument();
                x.LoadXml(Properties.Settings.Default.LayerManager);

                using (var reader = new XmlNodeReader(x.DocumentElement))
                    _table.ReadXml(reader);
                _isValid = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void Save()
        {
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The emptied setting is not persisted here; the next Save(DataTable) replaces it before
        /// writing settings.
        /// </summary>
        public void Clear()
        {
            _table = new DataTable();
            _isValid = false;
            _isTested = false;
            Properties.Settings.Default.LayerManager = "";
        }

        /// <summary>
        /// Dictionary and Color columns become string columns so the table can go through XML; any
        /// previously stored rows are discarded.
        /// </summary>
        private void CreateInternalTable(DataTable table)
        {
            _table = new DataTable();
            _table.TableName = "LayerManager";
            foreach (DataColumn column in table.Columns)
            {
                if (typeof(Dictionary<string, object>).Equals(column.DataType))
                    _table.Columns.Add(column.ColumnName, typeof(string));
                else if (typeof(Color).Equals(column.DataType))
                    _table.Columns.Add(column.ColumnName, typeof(string));
                else
                    _table.Columns.Add(column.ColumnName, column.DataType);
            }

        }

        private void ToInternalTable(DataTable table)
        {
            CreateInternalTable(table);
            foreach (DataRow row in table.Rows)
            {
                var internalRow = _table.NewRow();
                ToInternal(row, internalRow);
                _table.Rows.Add(internalRow);
            }
        }

        /// <summary>
        /// Copies each column of externalRow into internalRow by name, so internalRow needs the
        /// internal schema. A dictionary becomes alternating key and value text, e.g. {a:1, b:2}
        /// gives "a;1;b;2;", and colours become ColorTranslator HTML text.
        /// </summary>
        private void ToInternal(DataRow internalRow, DataRow externalRow)
        {
            foreach (DataColumn column in externalRow.Table.Columns)
            {
                if (typeof(Dictionary<string, object>).Equals(column.DataType))
                {
                    var dict = externalRow[column.ColumnName] as Dictionary<string, object>;
                    if (dict != null)
                    {
                        var s = string.Empty;
                        foreach (var d in dict)
                        {
                            s += d.Key + ";";
                            s += d.Value + ";";
                        }
                        internalRow[column.ColumnName] = s;
                    }
                    else if (internalRow[column.ColumnName] != null)
                        internalRow[column.ColumnName] = null;
                }
                else if (typeof(Color).Equals(column.DataType))
                    internalRow[column.ColumnName] = ColorTranslator.ToHtml((Color)externalRow[column.ColumnName]);
                else
                    internalRow[column.ColumnName] = externalRow[column.ColumnName];
            }
        }

        /// <summary>
        /// If CompareTables rebuilt the table, the previously stored rows are lost and only the
        /// caller's rows are written.
        /// </summary>
        public void Save(DataTable table)
        {
            if (!_isValid || !_isTested)
                CompareTables(table);
            UpdateInternalTable(table);
            var sw = new StringWriter();
            // The schema is written too so the constructor's ReadXml restores the column types.
            _table.WriteXml(sw, XmlWriteMode.WriteSchema);
            Properties.Settings.Default.LayerManager = sw.ToString();
            // Persists all user settings, not only LayerManager.
            this.Save();

        }

        /// <summary>
        /// Rows are added or overwritten by name but never removed, so stored layers missing from
        /// the caller's table survive.
        /// </summary>
        private void UpdateInternalTable(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                var internalRow = InternalRow(row);
                ToInternal(internalRow, row);
            }
        }

        /// <summary>
        /// Linear search on the name column, where the first match wins among duplicates; name must
        /// hold a string, since casting DBNull throws. With no match a blank row is appended and
        /// returned for the caller to fill.
        /// </summary>
        public DataRow InternalRow(DataRow row)
        {

            foreach (DataRow r in _table.Rows)
            {
                if (((string)row["name"]).Equals((string)r["name"]))
                    return r;
            }
            var internalRow = _table.NewRow();
            _table.Rows.Add(internalRow);
            return internalRow;

        }

        /// <summary>
        /// A missing key column, no match or several matches return null and leave table untouched;
        /// otherwise a converted copy is added to table and the stored row is returned.
        /// </summary>
        public DataRow TryInsert(string key, string value, DataTable table)
        {

            if (!_table.Columns.Contains(key))
                return null;

            var rows = _table.AsEnumerable().Where(x => x.Field<string>(key).Equals(value)).ToList();
            if (rows.Count != 1)
                return null;
            var newRow = table.NewRow();
            var oldRow = rows[0];
            // Columns the stored table lacks keep the new row's defaults.
            foreach (DataColumn column in table.Columns)
            {
                if (_table.Columns.Contains(column.ColumnName))
                {
                    try
                    {
                        if (typeof(Dictionary<string, object>).Equals(column.DataType) && oldRow[column.ColumnName] != DBNull.Value)
                        {
                            var dict = new Dictionary<string, object>();
                            var s = oldRow[column.ColumnName] as string;
                            // Entries are read as key then value; the trailing empty entry is
                            // left unpaired. Values come back as strings.
                            var split = s.Split(';').ToList();
                            for (int i = 0; i + 1 < split.Count; i += 2)
                                dict[split[i]] = split[i + 1];
                            newRow[column.ColumnName] = dict;
                        }
                        else if (typeof(Color).Equals(column.DataType))
                            newRow[column.ColumnName] = ColorTranslator.FromHtml((string)(oldRow[column.ColumnName]));
                        else
                            newRow[column.ColumnName] = oldRow[column.ColumnName];
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion is logged and rethrown before the row is added.
                        Console.WriteLine(ex); throw;
                    }
                }
            }
            table.Rows.Add(newRow);
            return oldRow;

        }

        /// <summary>
        /// Any throw here, including the null lookup of a missing column, falls back to an empty
        /// table rebuilt from the external schema.
        /// </summary>
        public void CompareTables(DataTable external)
        {
            try
            {
                if (external.Columns.Count != _table.Columns.Count)
                    throw new Exception("Different column size");
                foreach (DataColumn col in external.Columns)
                {
                    var col2 = _table.Columns[col.ColumnName];
                    if (col.DataType.Equals(typeof(Color)) && col2.DataType.Equals(typeof(string)))
                        continue;
                    if (col.DataType.Equals(typeof(Dictionary<string, object>)) && col2.DataType.Equals(typeof(string)))
                        continue;
                    if (!col.DataType.Equals(typeof(Dictionary<string, object>)) && col.DataType.Equals(col2.DataType))
                        continue;
                    throw new Exception("Different column type");
                }
                // Indexing row 0 throws when either table is empty, so an empty stored table is
                // always rebuilt.
                var internalRow = _table.Rows[0];
                ToInternal(_table.NewRow(), external.Rows[0]);
            }
            catch (Exception)
            {
                CreateInternalTable(external);
            }
            // Reached on both paths, so later saves of this instance skip the check.
            _isTested = true;
            _isValid = true;
        }
    }
}
