/*
 * Exposes the start offset of each page as a bindable list, e.g. count 25 and pageSize 10 give 0,
 * 10, 20; count 0 gives an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Core.Visualizers.LayerManager
{
    class PageList : IListSource
    {
        int _count;
        int _pageSize;

        public bool ContainsListCollection => false;

        public PageList(int count, int pageSize)
        {
            _count = count;
            _pageSize = pageSize;
        }

        public IList GetList()
        {
            var result = new List<int>();
            // pageSize must be positive, or the loop never advances.
            for (int i = 0; i < _count; i += _pageSize)
                result.Add(i);
            return result;
        }
    }
}
