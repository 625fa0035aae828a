/*
 * Groups several template cells under one column and forwards expansion to them. Expand either
 * lets every contained cell write into the same Excel cell, or adds each cell's value for the
 * feature, as a string, to the caller's attribute-name list. The IList members delegate directly
 * to the backing list, and the Cells property can read or replace that list.
 */
namespace Core.Layers.IO.Writers
{
    using Core.Layers.IO.Writers.Excel;
    using NetTopologySuite.Features;
    using System.Collections;
    using System.Collections.Generic;
    using OfficeOpenXml;
    using System.Linq;

    /// <summary>
    /// A collection of cells for one column.
    /// </summary>
    internal class ExcelTemplateCellCollection : ExcelTemplateCellBase, IList<ExcelTemplateCell>
    {
        public ExcelTemplateCellCollection(int column)
            : base(column)
        {
            _cells = new List<ExcelTemplateCell>();
        }


        internal override void Expand(
            Feature feature,
            List<string> attributeNames,
            ExcelRange cell,
            ExpandOptions options)
        {
            // Options other than these two fall through and do nothing.
            switch (options)
            {
                // Every contained cell assigns to the same range, so with ExcelTemplateCell items
                // the value of the last one is what remains.
                case ExpandOptions.FEATURE_ATTRIBUTES:
                    foreach (var field in _cells)
                    {
                        field.Expand(feature, attributeNames, cell, options);
                    }

                    break;

                // Appends one string per cell to the caller's list, in list order.
                case ExpandOptions.ATTRIBUTES_LIST:
                    foreach (var field in _cells)
                    {
                        attributeNames.Add(field.GetValue(feature).ToString());
                    }

                    break;
            }
        }



        #region "IList Members"

        public int IndexOf(ExcelTemplateCell item)
        {
            return _cells.IndexOf(item);
        }


        public void Insert(int index, ExcelTemplateCell item)
        {
            _cells.Insert(index, item);
        }


        public void RemoveAt(int index)
        {
            _cells.RemoveAt(index);
        }


        public ExcelTemplateCell this[int index]
        {
            get
            {
                return _cells[index];
            }
            set
            {
                _cells[index] = value;
            }
        }


        /// <summary>
        /// Linear search that returns the position of the first cell for which Equals(value) holds,
        /// or -1 when none does.
        /// </summary>
        public int IndexOf(string value)
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                if (_cells[i].Equals(value))
                {
                    return i;
                }
            }

            return -1;
        }


        public bool Contains(ExcelTemplateCell field)
        {
            return _cells.Contains(field);
        }


        public void Add(ExcelTemplateCell field)
        {
            _cells.Add(field);
        }


        public void Clear()
        {
            _cells.Clear();
        }


        public void CopyTo(ExcelTemplateCell[] array, int arrayIndex)
        {
            _cells.CopyTo(array, arrayIndex);
        }


        public bool Remove(ExcelTemplateCell field)
        {
            return _cells.Remove(field);
        }


        public IEnumerator<ExcelTemplateCell> GetEnumerator()
        {
            return _cells.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return _cells.GetEnumerator();
        }

        #endregion



        /// <summary>
        /// Setting this swaps the storage that every IList member uses; the getter hands out the
        /// live list, so changes made outside show up here.
        /// </summary>
        public List<ExcelTemplateCell> Cells
        {
            get
            {
                return _cells;
            }
            set
            {
                _cells = value;
            }
        }

        private List<ExcelTemplateCell> _cells;
    }
}
