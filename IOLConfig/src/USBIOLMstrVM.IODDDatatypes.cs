/*
 * Copies the parsed IODD description of a port, held in TheModel.IOLDevInfos, into that port's
 * IoddData: identity fields, the text table, and the data-type definitions. Library types become
 * IODD_DataType, RecordItem, SimpleDataType, SingleValue and ValueRange objects. The datatype
 * converters look up names in TextStrs by TextId, so GetTextFromIODD has to fill a port's texts
 * before its datatypes are converted. GetProcessDataIndex reads each process-data layout's
 * condition variable and returns the position of the layout whose condition value matches. The
 * disconnect handler waits for polling to stop, then clears display and model state for one port
 * or for all ports, depending on its string payload.
 */
using System.Runtime.CompilerServices;
using DevExpress.Mvvm;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using LiquidXmlObjectsIODD113.Iodd;
using Application = System.Windows.Application;

namespace IOLConfig
{
  public partial class USBIOLMstrVM : ViewModelBase
  {
    #region private methods
    
    /// <summary>
    /// Returns 0 when the IODD defines a single process-data layout or when no condition matches.
    /// Otherwise it returns the zero-based position of the first layout whose condition value
    /// equals the value found. A condition variable found among the user variables is read from the
    /// device. If it is not a user variable but is the Overlay variable, its value is decoded from
    /// the cached DirectParams2RawBytes instead.
    /// </summary>
    private int GetProcessDataIndex(int portNum) // 
    {
      int procDataIndex = 0;
      if (TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.ProcessDataCollection.ProcessData.Count > 1)
      {
        // Starts at -1 so that the increment at the top of the loop gives 0 for the first layout.
        int count = -1;
        bool foundCondition = false;

        foreach (ProcessDataTCt pdct in TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.ProcessDataCollection.ProcessData)
        {
          count += 1;
          // Each layout is checked afresh, so a subindex found for an earlier one stops nothing.
          foundCondition = false;
          // A null result sends this layout to the Overlay branch below instead of a device read.
          UserVar tmpUV = FindUserVar(pdct.Condition.VariableId, portNum);

          if (tmpUV != null)
          {
            // CurVal is refreshed from the device on every call. A null or empty result is only
            // logged, and the search moves on to the next layout.
            tmpUV.CurVal = ReadRegData(tmpUV.Index, 0, portNum);
            if (tmpUV.CurVal != null && tmpUV.CurVal.Count > 0)
            {
              
              // The type comes from the referenced datatype when DataTypeRef is set, otherwise
              // from the variable's own DType. With neither, the layout is skipped.
              IODD_DataType tmpDT = null;
              if (tmpUV.DataTypeRef != null)
              {
                tmpDT = FindIODDDataType(tmpUV.DataTypeRef, portNum);

              }
              else if (tmpUV.DType != null)
                tmpDT = tmpUV.DType;

              if (tmpDT == null)
                continue;  // Nothing to do here.
              // Stays 0 when the type is neither a record nor an unsigned integer, or when the
              // item length is not 8 or 16 bits.
              int curValue = 0;
              if (tmpDT.Type.Equals("RecordTCt"))
              {
                foreach (RecordItem ri in tmpDT.RecordItems)
                {
                  if (ri.SubIndex == pdct.Condition.Subindex)
                  {
                    // This marks only that the subindex exists. The layout is chosen only if the
                    // value comparison further down also matches.
                    foundCondition = true;
                    // Byte positions count from the end of CurVal. Example: CurVal has 4 bytes and
                    // the item is 8 bits at BitOffset 8, so byteOffset is 1 and CurVal[2] is read.
                    // A 16-bit item at BitOffset 0 gives CurVal[2] * 0x100 + CurVal[3], with the
                    // high byte first.
                    int byteOffset = ri.BitOffset / 8;
                    int curLen = ri.SimpleType.BitLen / 8;
                    switch (curLen)
                    {
                      case 1:
                        curValue = tmpUV.CurVal[((tmpUV.CurVal.Count - 1) - byteOffset)];
                        break;
                      case 2:
                        byte tmp = tmpUV.CurVal[(tmpUV.CurVal.Count - 1) - byteOffset];
                        curValue = tmpUV.CurVal[(tmpUV.CurVal.Count - 1) - byteOffset - 1] * 0x100 + tmp;
                        break;
                    }
                    break;  // There will only be one matching condition Subindex
                  }
                }
              }
              else if (tmpDT.Type.Equals("UIntegerTCt"))
              {
                // Unlike the record case, an 8-bit value is taken from the first byte of CurVal,
                // while a 16-bit value combines the last two bytes, high byte first.
                int byteStart = 0;
                int curLen = tmpDT.BitLen / 8;
                if (curLen == 0) // Case of a Bit OffsetL; e.g. DataStorageState has a DataStorageStateLeg whose BitLength is 4, BitOffset is 0
                {
                  // For lengths under 8 bits, the first byte is masked with CreateByteMask(BitLen,
                  // 0), as the DataStorageState example above shows for 4 bits.
                  byte Mask = 0x00;
                  Mask = CreateByteMask((ushort)tmpDT.BitLen, 0);
                  curValue = tmpUV.CurVal[byteStart] & Mask;
                }
                else
                {
                  switch (curLen)
                  {
                    case 1:
                      curValue = tmpUV.CurVal[byteStart];
                      break;
                    case 2:
                      // With byteStart 0 and a 2-byte CurVal of {0x12, 0x34}, tmp is 0x34 and
                      // curValue is 0x12 * 0x100 + 0x34 = 0x1234.
                      byte tmp = tmpUV.CurVal[(tmpUV.CurVal.Count - 1) - byteStart];
                      curValue = tmpUV.CurVal[(tmpUV.CurVal.Count - 1) - byteStart - 1] * 0x100 + tmp;
                      break;
                  }
                }
              }
              // The first layout whose condition value matches wins, and the search ends there.
              if (pdct.Condition.Value1 == curValue)
              {
                procDataIndex = count;
                foundCondition = true;
                break;
              }
            }
            else
              System.Diagnostics.Debug.WriteLine(string.Format("Failed to get data from regsiter at index: {0}; Name: {1}", tmpUV.Index, tmpUV.Name));
          }
          else
          {
            // The Overlay variable is checked only when FindUserVar found nothing. Its record
            // layout comes from the stored Overlay DType rather than from a datatype lookup.
            if (TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay != null && TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.ID.Equals(pdct.Condition.VariableId))
            {
              foreach (RecordItem ri in TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.DType.RecordItems)
              {
                if (ri.SubIndex == pdct.Condition.Subindex)
                {
                  int byteOffset = ri.BitOffset / 8;
                  int curLen = ri.SimpleType.BitLen / 8;
                  int curValue = 0;
                  // DirectParams2RawBytes is indexed from its end, just like CurVal in the
                  // user-variable branch. For example, with 16 bytes and byteOffset 2, element 13
                  // is read.
                  int tmpcount = TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes.Count;
                  switch (curLen)
                  {
                    case 1:
                      curValue = TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes[(tmpcount - 1) - byteOffset];
                      break;
                    case 2:
                      byte tmp = TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes[(tmpcount - 1) - byteOffset];
                      curValue = TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes[(tmpcount - 1) - byteOffset - 1] * 0x100 + tmp;
                      break;
                  }

                  if (pdct.Condition.Value1 == curValue)
                  {
                    procDataIndex = count;
                    foundCondition = true;
                  }
                  // Item scanning stops once the subindex is found, whether or not the value
                  // matched.
                  break;
                }
              }
              // Only a value match ends the layout loop. A found subindex with a different value
              // lets the next layout be tried.
              if (foundCondition)
                break;
            }
          }
        }
      }
      return procDataIndex;
    }
    /// <summary>
    /// Identity fields and the given file name and path are stored into IoddData. Product id,
    /// symbol and icon come from the first device variant only, so any further variants contribute
    /// nothing. A missing VendorLogo gives an empty logo name, and the device and vendor ids are
    /// stored as their ToString text.
    /// </summary>
    void GetDeviceIdentity(string ioddFileName, string pathForFile, int portNum)
    {
      List<DeviceVariantTCt> devs = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceIdentity.DeviceVariantCollection.DeviceVariants;
      TheModel.IOLDevInfos[portNum].IoddData.IdentStr = devs[0].ProductId;
      TheModel.IOLDevInfos[portNum].IoddData.DeviceSymbolStr = devs[0].DeviceSymbol;
      TheModel.IOLDevInfos[portNum].IoddData.DeviceIconStr = devs[0].DeviceIcon;
      TheModel.IOLDevInfos[portNum].IoddData.IoddFileName = ioddFileName;
      TheModel.IOLDevInfos[portNum].IoddData.IoddPath = pathForFile;
      TheModel.IOLDevInfos[portNum].IoddData.VendorLogoStr = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceIdentity.VendorLogo != null ? TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceIdentity.VendorLogo.Name : "";
      TheModel.IOLDevInfos[portNum].IoddData.DevID = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceIdentity.DeviceId.ToString();
      TheModel.IOLDevInfos[portNum].IoddData.VendorID = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceIdentity.VendorId.ToString();
    }
    /// <summary>
    /// When called without an argument, the compiler supplies the caller's source line number
    /// through CallerLineNumber.
    /// </summary>
    private static int LineNumber([CallerLineNumber] int lineNumber = 0) { return lineNumber; }
    /// <summary>
    /// Appends one converted entry per IODD datatype to the port's DataTypes, in collection order.
    /// The list is not cleared first, so a second call for the same port adds every type again. A
    /// null DatatypeCollection adds nothing.
    /// </summary>
    private void GrabDatatypesFromIODD(int portNum)
    {
      DatatypeCollectionTCt tmpDTC;
      tmpDTC = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.DatatypeCollection;

      if (tmpDTC != null)
      {
        foreach (DatatypeTCt curType in tmpDTC.Datatypes)
        {
          IODD_DataType newType = new IODD_DataType();
          newType = ProcessIODDFileDatatype(curType, portNum);
          TheModel.IOLDevInfos[portNum].IoddData.DataTypes.Add(newType);
        }
      }
    }
    /// <summary>
    /// Dispatches on the runtime class name of the datatype object. A class not named in the
    /// switch, such as Float32TCt, returns an entry carrying only Id and Type. Names and
    /// descriptions are looked up in the port's TextStrs, which GetTextFromIODD must already have
    /// filled.
    /// </summary>
    private IODD_DataType ProcessIODDFileDatatype(DatatypeTCt curType, int portNum)
    {
      IODD_DataType retVal = new IODD_DataType();
      retVal.Id = curType.Id;
      retVal.Type = curType.GetType().Name;
      switch (retVal.Type)
      {
        case ("RecordTCt"):
          {
            RecordTCt tmpR;
            tmpR = curType as RecordTCt;
            retVal.BitLen = tmpR.BitLength;
            retVal.SubIndexAccess = (Boolean)tmpR.SubindexAccessSupported;
            if (tmpR.RecordItems != null)
            {
              // The RecordItems list is created only when the IODD record has items, so a record
              // without items keeps whatever list IODD_DataType starts with.
              retVal.RecordItems = new List<RecordItem>();
              foreach (RecordItemTCt ri in tmpR.RecordItems)
              {
                RecordItem tmpRI = new RecordItem();
                tmpRI.BitOffset = ri.BitOffset;
                tmpRI.SubIndex = ri.Subindex;
                if (ri.Name != null)
                {
                  tmpRI.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[ri.Name.TextId];
                }
                if (ri.Description != null)
                  tmpRI.Description = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[ri.Description.TextId];
                if (ri.DatatypeRef != null)
                  tmpRI.DataTypeRef = ri.DatatypeRef.DatatypeId;
                if (ri.AccessRightRestriction == null)
                {
                  tmpRI.ReadWrite = ""; // some devices support read only; some support write only
                }
                else
                {
                  // A restriction whose text form is null or empty gets the same empty ReadWrite
                  // as no restriction at all.
                  if (String.IsNullOrEmpty(ri.AccessRightRestriction.ToString()))
                    tmpRI.ReadWrite = "";
                  else
                    tmpRI.ReadWrite = ri.AccessRightRestriction.ToString();
                }
                // Only items with an inline simple datatype get a SimpleType. Items that use
                // DatatypeRef carry just the reference id in DataTypeRef.
                if (ri.SimpleDatatype != null)
                {
                  tmpRI.SimpleType = ProcessSimpleDataType(ri.SimpleDatatype, portNum);
                }
                retVal.RecordItems.Add(tmpRI);
              }
            }
          }
          break;
        case ("UIntegerTCt"):
          UIntegerTCt tmpU;
          tmpU = curType as UIntegerTCt;
          retVal.BitLen = tmpU.BitLength;
          // An unnamed single value uses its number as its display name, so value 3 gets the Name
          // "3".
          if (tmpU.SingleValues != null)
          {
            foreach (UIntegerValueTCt uint_s in tmpU.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = uint_s.Value1.ToString();
              if (uint_s.Name != null)
              {
                tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[uint_s.Name.TextId];
              }
              else
              {
                tmpS.Name = tmpS.Val;
              }
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpU.ValueRanges != null)
          {
            foreach (UIntegerValueRangeTCt uint_r in tmpU.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              // The range Name is the library class name of the range object, not a text from
              // TextStrs. Bounds are stored as their ToString text.
              tmpR.Name = uint_r.GetType().Name;
              tmpR.Upper = uint_r.UpperValue.ToString();
              tmpR.Lower = uint_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;
        case ("IntegerTCt"):
          IntegerTCt tmpI;
          tmpI = curType as IntegerTCt;
          retVal.BitLen = tmpI.BitLength;
          if (tmpI.SingleValues != null)
          {
            foreach (IntegerValueTCt int_s in tmpI.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = int_s.Value1.ToString();
              tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[int_s.Name.TextId];
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpI.ValueRanges != null)
          {
            foreach (IntegerValueRangeTCt int_r in tmpI.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              tmpR.Name = int_r.GetType().Name;
              tmpR.Upper = int_r.UpperValue.ToString();
              tmpR.Lower = int_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;
        case ("BooleanTCt"):
          BooleanTCt tmpBOO;
          tmpBOO = curType as BooleanTCt;
          // Booleans are fixed at 1 bit, and each single value maps true to "1" and false to "0".
          retVal.BitLen = 1;
          foreach (BooleanValueTCt boo_s in tmpBOO.SingleValues)
          {
            SingleValue tmpS = new SingleValue();
            tmpS.Val = (boo_s.Value1 ? 1 : 0).ToString();
            tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[boo_s.Name.TextId];
            retVal.SingleValues.Add(tmpS);
          }
          break;
        case ("StringTCt"):
          {
            StringTCt tmpSTR;
            tmpSTR = curType as StringTCt;
            // BitLen holds the IODD FixedLength value as given, without any conversion.
            retVal.BitLen = tmpSTR.FixedLength;
            // Only UTF_8 maps to UTF8. Every other value is treated as ASCII.
            retVal.Encoding = tmpSTR.Encoding == CharacterEncodingTEnum.UTF_8 ? "UTF8" : "ASCII";
          }
          break;
        default:
          break;
      }
      return retVal;
    }
    /// <summary>
    /// Converts an inline record-item type into a SimpleDataType, in the same way as the
    /// full-datatype converter. Differences: it has no record or default case, and it handles
    /// Float32TCt with a fixed length of 32. An unnamed UInteger or Float32 single value keeps its
    /// Name unset here instead of falling back to its number.
    /// </summary>
    private SimpleDataType ProcessSimpleDataType(SimpleDatatypeTCt simpleDatatype, int portNum)
    {
      SimpleDataType retVal = new SimpleDataType();
      retVal.Type = simpleDatatype.GetType().Name;
      switch (retVal.Type)
      {
        case ("StringTCt"):
          StringTCt tmpSTR;
          tmpSTR = simpleDatatype as StringTCt;
          retVal.BitLen = tmpSTR.FixedLength;
          break;
        case ("UIntegerTCt"):
          UIntegerTCt tmpU;
          tmpU = simpleDatatype as UIntegerTCt;
          retVal.BitLen = tmpU.BitLength;
          if (tmpU.SingleValues != null)
          {
            foreach (UIntegerValueTCt uint_s in tmpU.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = uint_s.Value1.ToString();
              if (uint_s.Name != null)
                tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[uint_s.Name.TextId];
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpU.ValueRanges != null)
          {
            foreach (UIntegerValueRangeTCt uint_r in tmpU.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              tmpR.Name = uint_r.GetType().Name;
              tmpR.Upper = uint_r.UpperValue.ToString();
              tmpR.Lower = uint_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;
        case ("IntegerTCt"):
          IntegerTCt tmpI;
          tmpI = simpleDatatype as IntegerTCt;
          retVal.BitLen = tmpI.BitLength;
          if (tmpI.SingleValues != null)
          {
            foreach (IntegerValueTCt int_s in tmpI.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = int_s.Value1.ToString();
              tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[int_s.Name.TextId];
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpI.ValueRanges != null)
          {
            foreach (IntegerValueRangeTCt int_r in tmpI.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              tmpR.Name = int_r.GetType().Name;
              tmpR.Upper = int_r.UpperValue.ToString();
              tmpR.Lower = int_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;
        case ("BooleanTCt"):
          BooleanTCt tmpBOO;
          tmpBOO = simpleDatatype as BooleanTCt;
          retVal.BitLen = 1;
          foreach (BooleanValueTCt boo_s in tmpBOO.SingleValues)
          {
            SingleValue tmpS = new SingleValue();
            tmpS.Val = boo_s.Value1 ? "1" : "0";
            tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[boo_s.Name.TextId];
            retVal.SingleValues.Add(tmpS);
          }
          break;
        case ("Float32TCt"):
          Float32TCt tmpF;
          tmpF = simpleDatatype as Float32TCt;
          // The length is fixed at 32 regardless of the IODD content, because the element itself
          // carries no bit length here.
          retVal.BitLen = 32;
          if (tmpF.SingleValues != null)
          {
            foreach (Float32ValueTCt float_s in tmpF.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = float_s.Value1.ToString();
              if (float_s.Name != null)
                tmpS.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[float_s.Name.TextId];
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpF.ValueRanges != null)
          {
            foreach (Float32ValueRangeTCt float_r in tmpF.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              tmpR.Name = float_r.GetType().Name;
              tmpR.Upper = float_r.UpperValue.ToString();
              tmpR.Lower = float_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;

      }
      return retVal;
    }

    /// <summary>
    /// Converts a datatype from the standard-definitions schema, which is a different namespace
    /// with parallel class names. Names come from TheModel.IOLStdDefData.TextStrs rather than a
    /// port's texts, which is why no port number is taken. Record, UInteger, Boolean and String are
    /// handled. Record items here get no SimpleType or ReadWrite, and other types return only Id
    /// and Type.
    /// </summary>
    private IODD_DataType ProcessIODDStdDefDatatype(LiquidXmlObjIODDStdDefs113.Iodd.DatatypeTCt curType)
    {
      IODD_DataType retVal = new IODD_DataType();
      retVal.Id = curType.Id;
      retVal.Type = curType.GetType().Name;
      switch (retVal.Type)
      {
        case ("RecordTCt"):
          {
            LiquidXmlObjIODDStdDefs113.Iodd.RecordTCt tmpR;
            tmpR = curType as LiquidXmlObjIODDStdDefs113.Iodd.RecordTCt;
            retVal.BitLen = tmpR.BitLength;
            retVal.SubIndexAccess = (Boolean)tmpR.SubindexAccessSupported;
            if (tmpR.RecordItems != null)
            {
              retVal.RecordItems = new List<RecordItem>();
              foreach (LiquidXmlObjIODDStdDefs113.Iodd.RecordItemTCt ri in tmpR.RecordItems)
              {
                RecordItem tmpRI = new RecordItem();
                tmpRI.BitOffset = ri.BitOffset;
                tmpRI.SubIndex = ri.Subindex;
                tmpRI.Name = TheModel.IOLStdDefData.TextStrs[ri.Name.TextId];
                if (ri.Description != null)
                  tmpRI.Description = TheModel.IOLStdDefData.TextStrs[ri.Description.TextId];
                if (ri.DatatypeRef != null)
                  tmpRI.DataTypeRef = ri.DatatypeRef.DatatypeId;
                retVal.RecordItems.Add(tmpRI);
              }


            }
          }
          break;
        case ("UIntegerTCt"):
          LiquidXmlObjIODDStdDefs113.Iodd.UIntegerTCt tmpU;
          tmpU = curType as LiquidXmlObjIODDStdDefs113.Iodd.UIntegerTCt;
          retVal.BitLen = tmpU.BitLength;
          if (tmpU.SingleValues != null)
          {
            foreach (LiquidXmlObjIODDStdDefs113.Iodd.UIntegerValueTCt uint_s in tmpU.SingleValues)
            {
              SingleValue tmpS = new SingleValue();
              tmpS.Val = uint_s.Value1.ToString();
              tmpS.Name = TheModel.IOLStdDefData.TextStrs[uint_s.Name.TextId];
              retVal.SingleValues.Add(tmpS);
            }
          }
          if (tmpU.ValueRanges != null)
          {
            foreach (LiquidXmlObjIODDStdDefs113.Iodd.UIntegerValueRangeTCt uint_r in tmpU.ValueRanges)
            {
              ValueRange tmpR = new ValueRange();
              tmpR.Name = uint_r.GetType().Name;
              tmpR.Upper = uint_r.UpperValue.ToString();
              tmpR.Lower = uint_r.LowerValue.ToString();
              retVal.ValueRanges.Add(tmpR);
            }
          }
          break;
        case ("BooleanTCt"):
          LiquidXmlObjIODDStdDefs113.Iodd.BooleanTCt tmpBOO;
          tmpBOO = curType as LiquidXmlObjIODDStdDefs113.Iodd.BooleanTCt;
          retVal.BitLen = 1;
          foreach (LiquidXmlObjIODDStdDefs113.Iodd.BooleanValueTCt boo_s in tmpBOO.SingleValues)
          {
            SingleValue tmpS = new SingleValue();
            tmpS.Val = boo_s.Value1 ? "1" : "0";
            tmpS.Name = TheModel.IOLStdDefData.TextStrs[boo_s.Name.TextId];
            retVal.SingleValues.Add(tmpS);
          }
          break;
        case ("StringTCt"):
          {
            LiquidXmlObjIODDStdDefs113.Iodd.StringTCt tmpSTR;
            tmpSTR = curType as LiquidXmlObjIODDStdDefs113.Iodd.StringTCt;
            retVal.BitLen = tmpSTR.FixedLength;
            retVal.Encoding = tmpSTR.Encoding == LiquidXmlObjIODDStdDefs113.Iodd.CharacterEncodingTEnum.UTF_8 ? "UTF8" : "ASCII";
          }
          break;
        default:
          break;
      }
      return retVal;
    }
    /// <summary>
    /// Loads every primary-language text into the port's TextStrs, keyed by text id. An id that is
    /// already present is overwritten with the IODD value.
    /// </summary>
    private void GetTextFromIODD(int portNum)
    {
      foreach (TextDefinitionTCt text in TheModel.IOLDevInfos[portNum].IODDFILE.ExternalTextCollection.PrimaryLanguage.Texts)
      {
        TheModel.IOLDevInfos[portNum].IoddData.TextStrs[text.Id] = text.Value1;
      }
      // We can't Read the product name or product text strings if the device doesn't support Isdu
      if (!TheModel.IOLDevInfos[portNum].DevData.SupportsISDU)
      {
        // Without ISDU, the names come from the IODD texts. A key containing ProductName,
        // ProductText or DeviceName supplies the matching value. If several keys contain the same
        // word, the last one enumerated wins.
        bool foundProdName = false;
        bool foundProdText = false;
        bool foundDevName = false;
        // Identify the product name, product text, and device name strings and associate them with the device text.
        foreach (var key in TheModel.IOLDevInfos[portNum].IoddData.TextStrs.Keys)
        {
          if (key.Contains("ProductName"))
          {
            TheModel.IOLDevInfos[portNum].DevData.ProductName = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[key];
            foundProdName = true;
          }
          if (key.Contains("ProductText"))
          {
            TheModel.IOLDevInfos[portNum].DevData.ProductText = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[key];
            foundProdText = true;
          }
          if (key.Contains("DeviceName"))
          {
            // The DeviceName text is stored in DevData.ProductID, and that is what IOLProdNames
            // shows for the port below.
            TheModel.IOLDevInfos[portNum].DevData.ProductID = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[key];
            foundDevName = true;
          }
        }

        // The device is announced through OnFoundIOLDevice, carrying the product name, only when
        // all three texts were found. Otherwise the fields set above stay without any
        // notification.
        if (foundProdName && foundProdText && foundDevName)
        {
          IOLProdNames[portNum] = TheModel.IOLDevInfos[portNum].DevData.ProductID;
          RaisePropertiesChanged("IOLProdNames");
          StringEventArgs sea = new StringEventArgs("");
          sea.Payload = TheModel.IOLDevInfos[portNum].DevData.ProductName;
          OnFoundIOLDevice(sea);
        }
      }
    }
 
    /// <summary>
    /// Returns the item length from its inline simple type and records its value bounds on
    /// tmpRecord. UIntegerT is tested first because "UIntegerT" also contains "IntegerT". When
    /// there are several value ranges, the bounds of the last one remain. A type name matching none
    /// of the branches returns 0 and leaves the bounds unchanged.
    /// </summary>
    private ushort GetLengthOfData(RecordItemTCt recitem, ProcessDataItemCls tmpRecord, string typeName)
    {
      ushort Length = 0;
      if (typeName.Contains("UIntegerT") || typeName.Contains("IntegerT"))
      {
        if (typeName.Contains("UIntegerT")) // store the data for processing later
        {
          UIntegerTCt tmpUINTCT = recitem.SimpleDatatype as UIntegerTCt;
          Length = tmpUINTCT.BitLength;  
          foreach (UIntegerValueRangeTCt uint_r in tmpUINTCT.ValueRanges)
          {
            tmpRecord.UpperBound = (long)uint_r.UpperValue;
            tmpRecord.LowerBound = (long)uint_r.LowerValue;
          }
        }
        else
        {
          IntegerTCt tmpINTCT = recitem.SimpleDatatype as IntegerTCt;
          Length = tmpINTCT.BitLength;
          foreach (IntegerValueRangeTCt int_r in tmpINTCT.ValueRanges)
          {
            tmpRecord.UpperBound = int_r.UpperValue;
            tmpRecord.LowerBound = int_r.LowerValue;
          }
        }
      }
      else if (typeName.Contains("BooleanT"))
      {
        BooleanTCt tmpBOOLCT = recitem.SimpleDatatype as BooleanTCt;
        Length = 1;  // per IO-Link spec 1.1
        tmpRecord.UpperBound = 1;
        // Booleans get bounds 0 to 1. Strings set both bounds to 0 and use FixedLength as the
        // returned length.
        tmpRecord.LowerBound = 0;
      }
      else if (typeName.Contains("StringT"))
      {
        StringTCt tmpSTRGCT = recitem.SimpleDatatype as StringTCt;
        Length = tmpSTRGCT.FixedLength;
        tmpRecord.UpperBound = 0;
        tmpRecord.LowerBound = 0;
      }
      return Length;
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Raises _inhibitPolling and then waits in 10 ms steps until _insidePolling clears, so no poll
    /// runs while state is torn down. A numeric payload is treated as a port number and clears only
    /// that port. The payload "Full" stops polling and clears every active port. _inhibitPolling is
    /// set back to false only in the single-port branch.
    /// </summary>
    public async void OnIOLinkDevDisConnected(object sender, StringEventArgs e)
    {
      _inhibitPolling = true;
      while (_insidePolling)
        await Task.Delay(10);


      // First check for value 0 to nine, indicating the port number

      int portnum; // we sent the disconnected port number as a string argument; translate it here
      if (Int32.TryParse(e.Payload, out portnum)) // shut stuff down for this particular port number that we are going to be disconnecting from.
      {
        // clear the parameter manager tab data for display

        
        if(TheModel != null)
          ClearProcDataForPort(portnum);
        // These bound fields are not kept per port, so a single port's disconnect blanks them for
        // the whole view.
        DeviceID = "";
        VendorID = "";
        RevisionID = "";
        ProcessDataIN = "";
        ProcessDataOut = "";
        ReadBytes = "";
        WriteBytes = "";
        ReadIndex = "0";
        WriteIndex = "0";
        ReadSubIndex = "0";
        WriteSubIndex = "0";
        HexIsChecked = true;

        ClearIODDFinderData();

        // The per-port display collections are dictionaries indexed by port number, and each one
        // is checked for null before use.
        if (ParamDispRows != null)
        {
          ParamDispRows[portnum].Clear();
          RaisePropertiesChanged("ParamDispRows");
        }
        if (_savedDispRows != null)
          _savedDispRows[portnum].Clear();
        WriteParameterButtonsEnable[portnum] = false;
        if (ProcDataINDispRows != null)
          ProcDataINDispRows[portnum].Clear();
        if (ProcDataOUTDispRows != null)
          ProcDataOUTDispRows[portnum].Clear();
        TabsVisible[portnum] = false;
        _inhibitPolling = false;
      }
      else if (e.Payload.Equals("Full"))
      {
        StopPolling();
        ReadBytes = "";
        WriteBytes = "";
        ReadIndex = "0";
        WriteIndex = "0";
        ReadSubIndex = "0";
        WriteSubIndex = "0";
        HexIsChecked = true;

        ClearIODDFinderData();
        if (TheModel != null)
        {
          // Only ports listed in ActivePorts have their model identity and process-data fields
          // blanked. ActivePorts is emptied afterwards.
          foreach (byte port in ActivePorts)
          {
            ClearProcDataForPort(port);
            TheModel.IOLDevInfos[port].DevData.DevID = "";
            TheModel.IOLDevInfos[port].DevData.VendorID = "";
            TheModel.IOLDevInfos[port].DevData.DPRevisionID = "";
            TheModel.IOLDevInfos[port].DevData.ProcessDataIN = "";
            TheModel.IOLDevInfos[port].DevData.ProcessDataOut = "";
            WriteParameterButtonsEnable[port] = false;
          }
        }
        ActivePorts.Clear();
        MainViewModel._connHealth.SetHealth(3);

        if (ParamDispRows != null)
        {
          foreach (List<ParamDisplayRow> rows in ParamDispRows.Values)
            rows.Clear();
          RaisePropertiesChanged("ParamDispRows");

        }
        if (_savedDispRows != null)
          foreach (List<ParamDisplayRow> rows in _savedDispRows.Values)
            rows.Clear();
        if (ProcDataINDispRows != null)
          foreach (List<ProcessDataINDispRow> rows in ProcDataINDispRows.Values)
            rows.Clear();
        if (ProcDataOUTDispRows != null)
          foreach (List<ProcessDataOUTDispRow> rows in ProcDataOUTDispRows.Values)
            rows.Clear();
        // Every one of the NumPortsSupported tabs is hidden, not only the tabs of active ports.
        for (int i = 0; i < NumPortsSupported; i++)
          TabsVisible[i] = false;
        OnCleanupAfterDisconnect(new StringEventArgs(""));
      }
      // These run for every payload, including one that is neither a number nor "Full". A single
      // port's disconnect clears only that port's product name.
      _parentVM.StatusLabelStr = string.Empty;
      if (Int32.TryParse(e.Payload, out portnum))
        IOLProdNames[portnum] = null;
      else
        Array.Clear(IOLProdNames, 0, IOLProdNames.Length);
      RaisePropertiesChanged("IOLProdNames");
      RaisePropertiesChanged("TabsVisible");
    }
    /// <summary>
    /// Empties all five IODDFinder lists. Both the single-port and the full disconnect branches of
    /// the handler above call it.
    /// </summary>
    private void ClearIODDFinderData()
    {
      TheModel.IODDFinder.DeviceNames.Clear();
      TheModel.IODDFinder.DeviceIDs.Clear();
      TheModel.IODDFinder.VendorIDs.Clear();
      TheModel.IODDFinder.Filenames.Clear();
      TheModel.IODDFinder.Messages.Clear();
    }

    #endregion
  }
}
