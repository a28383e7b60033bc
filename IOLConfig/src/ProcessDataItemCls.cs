using System;

namespace IOLConfig
{
    public class ProcessDataItemCls
    {

        public string Name { get; set; }
        /// <summary>
        /// The bit offset and length together place this item inside the process data field. An
        /// offset of 8 with a length of 16 covers bits 8 to 23.
        /// </summary>
        public UInt16 SubIndex { get; set; } // only valid for extended var in ProcessDataOut
        public UInt16 BitOffset { get; set; }
        public UInt16 LengthOfDataInBits { get; set; }
        /// <summary>
        /// Bounds are 64-bit signed so that both signed and unsigned item ranges fit. Both default
        /// to 0, which gives an empty range until they are set.
        /// </summary>
        public Int64 UpperBound { get; set; }
        public Int64 LowerBound { get; set; }

        public string SimpleTypeName { get; set; }

        // This is for std var, of SimpleType UIntegerT, IntegerT, BooleanT
        public SimpleDataType SimpleDataType { get; set; }

        // For Extended vars, this will be the DataType 'ID' to look up the data type
        public string DataTypeRef { get; set; } // For Ext var subIndex 
        public ProcessDataItemCls()
        {
            Name = string.Empty;
            SimpleTypeName = string.Empty;
            SubIndex = 0;
            BitOffset = 0;
            LengthOfDataInBits = 0;
            UpperBound = 0;
            LowerBound = 0;
        }
    }
}
