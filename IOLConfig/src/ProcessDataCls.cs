/*
 * Describes the layout of one process data direction as a list of items. By default it assumes a
 * standard variable with a field length of 0 bits and holds no items until they are added.
 */
using System;
using System.Collections.Generic;

namespace IOLConfig
{
    public class ProcessDataCls
    {
        private List<ProcessDataItemCls> _items;

        public bool UsesStdVar { get; set; }
        public UInt16 BitLenOfField { get; set; }
        public List<ProcessDataItemCls> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        public ProcessDataCls()
        {
            UsesStdVar = true;
            BitLenOfField = 0;
            Items = new List<ProcessDataItemCls>();
        }
    }
}
