/*
 * Plain holders for parsed IODD data type definitions: a data type owns its single values, value
 * ranges and record items. A record item can carry an inline SimpleDataType as well as a
 * DataTypeRef string. Constructors create the lists empty, so parsers can add to them without null
 * checks. RecordItem.SimpleType stays null unless it is assigned.
 */
using System;
using System.Collections.Generic;

namespace IOLConfig
{
    public class IODD_DataType
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public int BitLen { get; set; }
        public string Encoding { get; set; }
        public bool SubIndexAccess { get; set; }
        public List<SingleValue> SingleValues { get; set; }
        public List<ValueRange> ValueRanges { get; set; }
        public List<RecordItem> RecordItems { get; set; }
        public IODD_DataType()
        {
            SingleValues = new List<SingleValue>();
            ValueRanges = new List<ValueRange>();
            RecordItems = new List<RecordItem>();
        }
    }

    public class RecordItem
    {
        public UInt16 SubIndex { get; set; }
        public int BitOffset { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataTypeRef { get; set; }
        public string ReadWrite { get; set; }
        public SimpleDataType SimpleType { get; set; }
    }

    // A record item can be just:
    //   <RecordItem subIndex="8" bitOffset="24">
    //      <SimpleDatatype xsi:type="StringT">
    //           <FixedLength>602</FixedLength>
    // Where the encoding is in the parent datatype object
    public class SimpleDataType
    {
        public string Type { get; set; }
        public int BitLen { get; set; }
        public List<SingleValue> SingleValues { get; set; }
        public List<ValueRange> ValueRanges { get; set; }

        public SimpleDataType()
        {
            SingleValues = new List<SingleValue>();
            ValueRanges = new List<ValueRange>();
        }
    }

    /// <summary>
    /// Val is a byte, so only values from 0 to 255 can be stored in it.
    /// </summary>
    public class Condition
    {
        public string Id;
        public ushort Subindex;
        public byte Val;
    }
}
