/*
 * Turns a menu's variable references into Device Overview rows, and runs the raw index/subindex
 * read and write panel. For each reference, ProcessVarRefsInMenu picks a row shape and reads the
 * variable's bytes with ReadRegData. GetUserVarSubIdxVals then decodes those bytes per data type,
 * through GetStringFromBytes, CalcSubIndexFloatVal or CalcSubIndexVal, into display strings keyed
 * by subindex. FillSingleValsAndRanges adds named values and ranges to each row. The panel methods
 * share curDataState (0 hex, 1 decimal, 2 ASCII), which says how the WriteBytes text maps onto
 * WriteBytesRaw; the write waits on _insidePolling and sets _inhibitPolling.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        /// <summary>
        /// Appends rows to listEntries for each reference in execMnuItem.VarRefs, in reference
        /// order, and never clears the list. A non-empty colName is the column for every row.
        /// Otherwise the defaults are 'Record Items' for standard-definition variables and 'User
        /// Vars' for the port's user variables. Command rows keep the new row's own ColName, with
        /// '(Commands)' appended. A reference that matches no constant and no variable adds
        /// nothing.
        /// </summary>
        private void ProcessVarRefsInMenu(MenuItem execMnuItem, string colName, List<ParamDisplayRow> listEntries, int portNum)
        {
            foreach (VarRefmnu var in execMnuItem.VarRefs)
            {
                /*
                 * Menus can reference Constants as well as User Variables.
                 * For Constants, we can create a local copy and from the id reference the SingleValues to create the entry
                 * to show on the Device Overview Panel
                 * 
                 * For Variable references, there could be further Record Items that need to be created as Overview entries.
                 * */
                StdVar constThatMenuRefers = FindStdVar(var.VariableID, portNum);
                // proccessed stays false in two cases: ValueRef holds a value other than 128 to
                // 131, or ValueRef is empty and the std-def variable or its DType is missing. In
                // both cases the block at the end of this branch searches the constant's own
                // SingleValues instead.
                bool proccessed = false;
                if (constThatMenuRefers != null)
                {
                    // A non-empty ValueRef selects one value of the constant. An empty one means
                    // the reference stands for a whole variable whose bytes are read and shown.
                    if (!string.IsNullOrEmpty(var.ValueRef))
                    {
                        //only show commands not regular constants in overview.
                        if (var.ValueRef.Equals("128") || var.ValueRef.Equals("129") || var.ValueRef.Equals("130") || var.ValueRef.Equals("131"))
                        {
                            //commands can be spread throughout menus, param menus are handled in CreateMenuStructInTableViewImpl
                            ParamDisplayRow newEntry = new ParamDisplayRow();
                            // VarName and Payload record which variable and which value string
                            // this command row stands for.
                            newEntry.VarName = var.VariableID;
                            newEntry.Payload = var.ValueRef;

                            // The command's label comes from the standard definitions: the data
                            // type of the std-def variable is searched for the SingleValue whose
                            // Val equals ValueRef. For example, ValueRef "130" picks the entry
                            // with Val "130", and that entry's Name becomes ExecutableCommand.
                            // With no such entry, ExecutableCommand and ColName keep the values
                            // the new row started with.
                            UserVar menuVar = FindStdDefVar(var.VariableID);
                            if (!string.IsNullOrEmpty(menuVar.DataTypeRef))        //look up in StdDefs
                            {
                                IODD_DataType dType = FindStdDefDataType(menuVar.DataTypeRef);
                                foreach (SingleValue sv in dType.SingleValues)
                                {
                                    if (sv.Val == var.ValueRef)
                                    {
                                        newEntry.ExecutableCommand = sv.Name;

                                      // colName overrides the column, and '(Commands)' is appended
                                      // unless the name already contains 'Command'. So 'Setup'
                                      // becomes 'Setup(Commands)', while 'Commands' is left alone.
                                      if (!string.IsNullOrEmpty(colName))
                                            newEntry.ColName = colName;
                                      if(!newEntry.ColName.Contains("Command"))
                                      {
                                          StringBuilder sb = new StringBuilder(newEntry.ColName);
                                          sb.Append("(Commands)");
                                          newEntry.ColName = sb.ToString();
                                      }
                                      break;
                                    }
                                }
                            }
                            // Command rows always get a button editor, a custom one when the
                            // reference has IsCustom, even if HasButton is false.
                            newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";  //Default to buttonEditor...keep on eye out for
                                                                                                // other use cases where command might not need a button
                            proccessed = true;
                            listEntries.Add(newEntry);
                        }
                    }
                    else //constant with no value uses e.g. accelerometer selection which is a record item of a 2  byte record
                    {
                        // Only when the std-def variable has a DType are its current bytes read
                        // from the device, at its Index and subindex 0, and decoded per subindex.
                        UserVar menuVar = FindStdDefVar(var.VariableID);
                        if (menuVar != null && menuVar.DType != null)
                        {
                            //read 
                            menuVar.CurVal = ReadRegData(menuVar.Index, 0, portNum);
                            // SubIdxRetVals maps a record subindex to its display text; a
                            // non-record type yields at most key 0.
                            Dictionary<int, string> SubIdxRetVals = GetUserVarSubIdxVals(menuVar.CurVal, menuVar.bitLength, menuVar.DataTypeRef, menuVar.DType, portNum);
                            // A record gives one row per RecordItem, named 'Variable.Item',
                            // carrying the variable's Index and the item's SubIndex. A type
                            // without record items gives a row only when it is a StringT.
                            if (menuVar.DType.RecordItems.Count > 0)
                            {
                                foreach (RecordItem ri in menuVar.DType.RecordItems)
                                {
                                    ParamDisplayRow newEntry = new ParamDisplayRow();
                                    newEntry.ExecutableCommand = menuVar.Name + "." + ri.Name;

                                    if (!string.IsNullOrEmpty(colName))
                                        newEntry.ColName = colName;
                                    else
                                        newEntry.ColName = "Record Items";

                                    newEntry.RW = menuVar.ReadWrite;

                                    // Count > 0 does not prove this subindex is present, because
                                    // CalcSubIndexVal can skip some lengths, so ContainsKey is used.
                                    newEntry.Value = SubIdxRetVals.ContainsKey(ri.SubIndex) ? SubIdxRetVals[ri.SubIndex] : "Err";

                                    newEntry.VarName = var.VariableID;
                                    newEntry.VarIndex = menuVar.Index;
                                    newEntry.VarSubindex = ri.SubIndex;


                                    // Button editing and the ValueRef payload apply only when the
                                    // reference has HasButton. Otherwise EditType stays as the row
                                    // set it, and FillSingleValsAndRanges may turn it into a
                                    // combo.
                                    if (var.HasButton)
                                    {
                                        newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newEntry.Payload = var.ValueRef;
                                    }

                                    // The item's type is taken from the standard definitions here.
                                    // It is applied after Value and EditType are set, because
                                    // FillSingleValsAndRanges swaps a matching raw Value for its
                                    // name and switches only non-button rows to a combo.
                                    IODD_DataType dType = FindStdDefDataType(ri.DataTypeRef);
                                    if (dType != null)
                                        FillSingleValsAndRanges(newEntry, dType, null);

                                    listEntries.Add(newEntry);
                                }
                            }
                            else
                            {
                                if (menuVar.DType.Type.Contains("StringT"))
                                {
                                    Dictionary<int, string> strRetVals = new Dictionary<int, string>();
                                    ParamDisplayRow newEntry = new ParamDisplayRow();
                                    // GetStringFromBytes writes the decoded text, or 'Err' for an
                                    // empty read, under key 0 of strRetVals; Value reads it back
                                    // from there.
                                    GetStringFromBytes(menuVar.CurVal, 0, 0, menuVar.DType.BitLen, strRetVals);

                                    newEntry.ExecutableCommand = menuVar.Name;
                                    if (!string.IsNullOrEmpty(colName))
                                        newEntry.ColName = colName;
                                    else
                                        newEntry.ColName = "Record Items";

                                    newEntry.RW = menuVar.ReadWrite;
                                    newEntry.Value = strRetVals[0];

                                    newEntry.VarName = var.VariableID;
                                    newEntry.VarIndex = menuVar.Index;
                                    newEntry.VarSubindex = 0;


                                    if (var.HasButton)
                                    {
                                        newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newEntry.Payload = var.ValueRef;
                                    }


                                    listEntries.Add(newEntry);
                                }
                            }
                            // This is marked processed even when the type is neither a record nor
                            // a string and no row was added. So the SingleValues fallback is
                            // skipped for any std-def variable that had a DType.
                            proccessed = true;
                        }
                    }

                    // Fallback: the first SingleValue of the constant whose Val equals ValueRef
                    // becomes a command row. With no match, the reference adds nothing.
                    if (!proccessed)
                    {
                        foreach (SingleValue sv in constThatMenuRefers.SingleValues)
                        {
                            // The static string.Equals compares ordinally and treats two nulls as
                            // equal.
                            if (string.Equals(var.ValueRef, sv.Val))
                            {
                                ParamDisplayRow newEntry = new ParamDisplayRow();

                                newEntry.Payload = var.ValueRef;
                                newEntry.ExecutableCommand = sv.Name;
                                if (!string.IsNullOrEmpty(colName))
                                    newEntry.ColName = colName;
                                if (!newEntry.ColName.Contains("Command"))
                                {
                                    StringBuilder sb = new StringBuilder(newEntry.ColName);
                                    sb.Append("(Commands)");
                                    newEntry.ColName = sb.ToString();
                                }

                                // Unlike the 128 to 131 path, a button editor here depends on
                                // HasButton.
                                if (var.HasButton)
                                {
                                    newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                    newEntry.Payload = var.ValueRef;
                                }

                                newEntry.VarName = var.VariableID;

                                listEntries.Add(newEntry);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    /* 
                     * Check for a User Var variable....e.g. acceleration data in rapidIO. Exec Cmd->Commands->Data 
                     * should produce further record items.  Here the VariableRef is for UserVar 
                     * e.g.
                     *         <Variable ref="AccelerationData">
                     *            <Value ref="130"/>
                     *         </Variable>
                     * */
                    UserVar acceleratorVar = FindStdDefVar(var.VariableID);
                    // No constant matched, so the id is tried first as a standard-definition
                    // variable. Failing that, it is tried as a user variable of this port's device
                    // description.
                    if (acceleratorVar != null)
                    {
                        //read acceleration
                        acceleratorVar.CurVal = ReadRegData(acceleratorVar.Index, 0, portNum);

                        // Decoding runs before the DType check. With no DType,
                        // GetUserVarSubIdxVals resolves DataTypeRef against the port's data types,
                        // but no row is built from that result in this branch.
                        Dictionary<int, string> SubIdxRetVals = GetUserVarSubIdxVals(acceleratorVar.CurVal, acceleratorVar.bitLength,
                                                                        acceleratorVar.DataTypeRef, acceleratorVar.DType, portNum);


                        if (acceleratorVar.DType != null)
                        {
                            // One row per record item; a DType without record items yields no
                            // rows.
                            foreach (RecordItem ri in acceleratorVar.DType.RecordItems)
                            {
                                ParamDisplayRow newEntry = new ParamDisplayRow();
                                newEntry.ExecutableCommand = acceleratorVar.Name + "." + ri.Name;

                                if (!string.IsNullOrEmpty(colName))
                                    newEntry.ColName = colName;
                                else
                                    newEntry.ColName = "Record Items";
                                newEntry.Value = SubIdxRetVals.ContainsKey(ri.SubIndex) ? SubIdxRetVals[ri.SubIndex] : "Err";

                                newEntry.VarName = var.VariableID;
                                newEntry.VarIndex = acceleratorVar.Index;
                                newEntry.VarSubindex = ri.SubIndex;


                                if (var.HasButton)
                                {
                                    newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                    newEntry.Payload = var.ValueRef;
                                }

                                listEntries.Add(newEntry);
                            }
                            proccessed = true;
                        }
                    }
                    else
                    {
                        // FindUserVar searches the given port's variables. Its result leads to one
                        // of four row shapes: items of the referenced record type, items of a
                        // RecordT DType, a single integer or string row, or a bare row without a
                        // value.
                        acceleratorVar = FindUserVar(var.VariableID, portNum);  //check the bit level variables

                        if (acceleratorVar != null)
                        {
                            //read acceleration
                            acceleratorVar.CurVal = ReadRegData(acceleratorVar.Index, 0, portNum);

                            Dictionary<int, string> SubIdxRetVals = GetUserVarSubIdxVals(acceleratorVar.CurVal, acceleratorVar.bitLength,
                                                                            acceleratorVar.DataTypeRef, acceleratorVar.DType, portNum);

                            // With a DataTypeRef, the type is looked up in the port's IODD. If it
                            // is not found there, this reference adds no row.
                            if (acceleratorVar.DataTypeRef != null)
                            {
                                IODD_DataType recType = FindIODDDataType(acceleratorVar.DataTypeRef, portNum);
                                if (recType != null)
                                {
                                    // Snapshot of the list size. The loop adds exactly one row per
                                    // item, so an unchanged count afterwards means the type had no
                                    // record items, and one row for the whole variable is added
                                    // instead.
                                    int numRecordItemsFound = listEntries.Count; // to know if we should add a single Overview entry later
                                    foreach (RecordItem ri in recType.RecordItems)
                                    {
                                        ParamDisplayRow newEntry = new ParamDisplayRow();
                                        if (!string.IsNullOrEmpty(colName))
                                            newEntry.ColName = colName;
                                        else
                                            newEntry.ColName = "User Vars";
                                        newEntry.ExecutableCommand = acceleratorVar.Name + "." + ri.Name;
                                        newEntry.RW = acceleratorVar.ReadWrite;

                                        newEntry.Value = SubIdxRetVals.ContainsKey(ri.SubIndex) ? SubIdxRetVals[ri.SubIndex] : "Err";

                                        newEntry.VarName = var.VariableID;
                                        newEntry.VarIndex = acceleratorVar.Index;
                                        newEntry.VarSubindex = ri.SubIndex;


                                        // Item enumerations come from the item's own IODD type
                                        // when it names one, otherwise from its inline SimpleType.
                                        // The standard-definition types are not searched here.
                                        IODD_DataType dType = FindIODDDataType(ri.DataTypeRef, portNum);
                                        if (dType != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, dType, null);
                                        }
                                        else if (ri.SimpleType != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, null, ri.SimpleType);
                                        }

                                        if (var.HasButton)
                                        {
                                            newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                            newEntry.Payload = var.ValueRef;
                                        }

                                        listEntries.Add(newEntry);
                                    }
                                    if (numRecordItemsFound == listEntries.Count)  //no record items so add single entry
                                    {
                                        ParamDisplayRow newEntry = new ParamDisplayRow();

                                        if (!string.IsNullOrEmpty(colName))
                                            newEntry.ColName = colName;
                                        else
                                            newEntry.ColName = "User Vars";

                                        newEntry.ExecutableCommand = acceleratorVar.Name;
                                        newEntry.RW = acceleratorVar.ReadWrite;
                                        // Non-record types store their decoded value under key 0.
                                        newEntry.Value = SubIdxRetVals.Count > 0 ? SubIdxRetVals[0] : "Err";

                                        newEntry.VarName = var.VariableID;
                                        newEntry.VarIndex = acceleratorVar.Index;
                                        if (var.HasButton)
                                        {
                                            newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                            newEntry.Payload = var.ValueRef;
                                        }

                                        // Named values and ranges come from the variable's
                                        // referenced type, with DType as the second choice.
                                        IODD_DataType recType2 = FindIODDDataType(acceleratorVar.DataTypeRef, portNum);
                                        if (recType2 != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, recType2, null);
                                        }
                                        else if (acceleratorVar.DType != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, acceleratorVar.DType, null);
                                        }

                                        listEntries.Add(newEntry);
                                    }
                                }
                            }
                            else if (acceleratorVar.DType != null)  //e.g. BPUString.  does not have Data Type
                            {
                                // The Type string is matched by substring, in this order: RecordT,
                                // then either integer name, then StringT. Any other type adds no
                                // row.
                                string dTypeName = acceleratorVar.DType.Type;
                                if (dTypeName.Contains("RecordT"))  //handle BPUString
                                {
                                    foreach (RecordItem ri in acceleratorVar.DType.RecordItems)
                                    {
                                        ParamDisplayRow newEntry = new ParamDisplayRow();

                                        if (!string.IsNullOrEmpty(colName))
                                            newEntry.ColName = colName;
                                        else
                                            newEntry.ColName = "User Vars";
                                        newEntry.ExecutableCommand = acceleratorVar.Name + "." + ri.Name;
                                        newEntry.RW = acceleratorVar.ReadWrite;

                                        newEntry.VarName = var.VariableID;
                                        newEntry.VarIndex = acceleratorVar.Index;
                                        newEntry.VarSubindex = ri.SubIndex;
                                        newEntry.Value = SubIdxRetVals.ContainsKey(ri.SubIndex) ? SubIdxRetVals[ri.SubIndex] : "Err";


                                        if (var.HasButton)
                                        {
                                            newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                            newEntry.Payload = var.ValueRef;
                                        }

                                        IODD_DataType dType = FindIODDDataType(ri.DataTypeRef, portNum);
                                        if (dType != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, dType, null);
                                        }
                                        else if (ri.SimpleType != null)
                                        {
                                            FillSingleValsAndRanges(newEntry, null, ri.SimpleType);
                                        }

                                        listEntries.Add(newEntry);
                                    }
                                }
                                else if (dTypeName.Contains("UIntegerT") || dTypeName.Contains("IntegerT"))
                                {
                                    int numBytes = acceleratorVar.DType.BitLen / 8;
                                    ParamDisplayRow newEntry = new ParamDisplayRow();

                                    if (!string.IsNullOrEmpty(colName))
                                        newEntry.ColName = colName;
                                    else
                                        newEntry.ColName = "User Vars";
                                    newEntry.ExecutableCommand = acceleratorVar.Name;
                                    newEntry.RW = acceleratorVar.ReadWrite;

                                    newEntry.VarName = var.VariableID;
                                    newEntry.VarIndex = acceleratorVar.Index;
                                    newEntry.VarSubindex = 0;
                                    newEntry.Value = SubIdxRetVals.Count > 0 ? SubIdxRetVals[0] : "Err";


                                    if (var.HasButton)
                                    {
                                        newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newEntry.Payload = var.ValueRef;
                                    }

                                    // This runs after Value is set, so a value equal to a
                                    // SingleValue's Val is shown by its name.
                                    FillSingleValsAndRanges(newEntry, acceleratorVar.DType, null);

                                    listEntries.Add(newEntry);
                                }
                                else if (dTypeName.Contains("StringT"))
                                {
                                    Dictionary<int, string> strRetVals = new Dictionary<int, string>();
                                    ParamDisplayRow newEntry = new ParamDisplayRow();
                                    // The read bytes are decoded as one string under key 0 of a
                                    // separate dictionary, not taken from SubIdxRetVals.
                                    GetStringFromBytes(acceleratorVar.CurVal, 0, 0, acceleratorVar.DType.BitLen, strRetVals);

                                    newEntry.ExecutableCommand = acceleratorVar.Name;
                                    if (!string.IsNullOrEmpty(colName))
                                        newEntry.ColName = colName;
                                    else
                                        newEntry.ColName = "User Vars";

                                    newEntry.RW = acceleratorVar.ReadWrite;
                                    newEntry.Value = strRetVals[0];

                                    newEntry.VarName = var.VariableID;
                                    newEntry.VarIndex = acceleratorVar.Index;
                                    newEntry.VarSubindex = 0;

                                    if (var.HasButton)
                                    {
                                        newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newEntry.Payload = var.ValueRef;
                                    }


                                    listEntries.Add(newEntry);
                                }
                            }
                            else
                            {
                                // With neither a DataTypeRef nor a DType, the row carries only the
                                // name, access and editor, with no Value or VarIndex.
                                ParamDisplayRow newEntry = new ParamDisplayRow();

                                if (!string.IsNullOrEmpty(colName))
                                    newEntry.ColName = colName;
                                else
                                    newEntry.ColName = "User Vars";
                                newEntry.ExecutableCommand = acceleratorVar.Name;
                                newEntry.RW = acceleratorVar.ReadWrite;

                                newEntry.VarName = var.VariableID;

                                if (var.HasButton)
                                {
                                    newEntry.EditType = var.IsCustom ? "customButtonEditor" : "buttonEditor";
                                    newEntry.Payload = var.ValueRef;
                                }

                                listEntries.Add(newEntry);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies a type's named values and ranges onto a row. simpType wins over recType when both
        /// are given; with neither, the row is left unchanged. Each SingleValue adds its Name to
        /// SingleValDispText and its Val to SingleValValues at the same position, and a Value equal
        /// to a Val is replaced by that Name. For example, with {"0":"Off","1":"On"} and Value "1",
        /// the lists become [Off, On] and [0, 1], and Value becomes "On".
        /// </summary>
        private void FillSingleValsAndRanges(ParamDisplayRow newEntry, IODD_DataType recType, SimpleDataType simpType = null)
        {
            List<SingleValue> singleValues = null;
            List<ValueRange> valueRanges = null;
            if (simpType != null)
            {
                singleValues = simpType.SingleValues;
                valueRanges = simpType.ValueRanges;
            }
            else if (recType != null)
            {
                singleValues = recType.SingleValues;
                valueRanges = recType.ValueRanges;
            }

            if (singleValues != null && singleValues.Count > 0)
            {
                foreach (SingleValue sv in singleValues)
                {
                    newEntry.SingleValDispText.Add(sv.Name);
                    newEntry.SingleValValues.Add(sv.Val);

                    if (sv.Val == newEntry.Value)
                        newEntry.Value = sv.Name;
                }
                // Rows that already have a button editor keep it. Every other row with named
                // values becomes a combo, whatever its previous EditType.
                if (!newEntry.EditType.Equals("buttonEditor") && !newEntry.EditType.Equals("customButtonEditor"))
                    newEntry.EditType = "comboEditor";
            }

            // Each range adds its Lower and Upper at the same index of LowVals and HighVals.
            // Existing entries are kept, so calling this twice on one row appends the ranges
            // again.
            if (valueRanges != null && valueRanges.Count > 0)
            {
                foreach (var vr in valueRanges)
                {
                    newEntry.LowVals.Add(vr.Lower);
                    newEntry.HighVals.Add(vr.Upper);
                }
            }
        }

        /// <summary>
        /// The process-data-output form of FillSingleValsAndRanges. It matches and renames
        /// ProcDataOUTVal instead of Value, and sets the combo editor whenever named values exist,
        /// with no exception for button editors.
        /// </summary>
        private void FillSingleValsAndRangesForPDO(ProcessDataOUTDispRow newEntry, IODD_DataType recType, SimpleDataType simpType)
        {
            List<SingleValue> singleValues = null;
            List<ValueRange> valueRanges = null;
            if (simpType != null)
            {
                singleValues = simpType.SingleValues;
                valueRanges = simpType.ValueRanges;
            }
            else if (recType != null)
            {
                singleValues = recType.SingleValues;
                valueRanges = recType.ValueRanges;
            }

            if (singleValues != null && singleValues.Count > 0)
            {
                foreach (SingleValue sv in singleValues)
                {
                    newEntry.SingleValDispText.Add(sv.Name);
                    newEntry.SingleValValues.Add(sv.Val);

                    if (sv.Val == newEntry.ProcDataOUTVal)
                        newEntry.ProcDataOUTVal = sv.Name;
                }
                newEntry.EditType = "comboEditor";
            }

            if (valueRanges != null && valueRanges.Count > 0)
            {
                foreach (var vr in valueRanges)
                {
                    newEntry.LowVals.Add(vr.Lower);
                    newEntry.HighVals.Add(vr.Upper);
                }
            }
        }


        /// <summary>
        /// For display-only rows. EditType becomes 'labelonly' first, even when no type is given,
        /// and a Value equal to a SingleValue's Val is replaced by its Name. Ranges and the value
        /// lists are not touched.
        /// </summary>
        private void FindSingleValueName(ParamDisplayRow newEntry, IODD_DataType recType, SimpleDataType simpType)
        {
            newEntry.EditType = "labelonly";
            List<SingleValue> singleValues = null;
            if (simpType != null)
            {
                singleValues = simpType.SingleValues;
            }
            else if (recType != null)
            {
                singleValues = recType.SingleValues;
            }

            if (singleValues != null && singleValues.Count > 0)
            {
                foreach (SingleValue sv in singleValues)
                {
                    if (sv.Val == newEntry.Value)
                        newEntry.Value = sv.Name;
                }
            }
        }

        /// <summary>
        /// Decodes a variable's read bytes into display strings keyed by subindex. The type used is
        /// dType when given, else dataTypeRef looked up in the port's IODD; with neither, the
        /// result is empty. A record decodes each item at its BitOffset, counted from the last byte
        /// of vals. Any other type is decoded as a whole from offset 0 and stored under key 0. A
        /// subindex is missing from the result when its length is not handled, the buffer is empty,
        /// or decoding threw.
        /// </summary>
        private Dictionary<int, string> GetUserVarSubIdxVals(List<byte> vals, int bitLen, string dataTypeRef, IODD_DataType dType, int portNum)
        {
            Dictionary<int, string> SubIdxRetVals = new Dictionary<int, string>();
            IODD_DataType refedDtype = null;
            if (dType != null)        //sometimes the UserVar does not have a dtype, and if so, passed in is the User Vars dType
                refedDtype = dType;
            else if (!string.IsNullOrEmpty(dataTypeRef))
            {
                refedDtype = FindIODDDataType(dataTypeRef, portNum);       //for standard user vars
            }


            if (refedDtype != null)
            {
                if (refedDtype.RecordItems.Count > 0) //deal with record, with possibility of RecordItems referencing string
                {
                    foreach (RecordItem ri in refedDtype.RecordItems)
                    {
                        // This is a byte index counted from the end of vals: BitOffset 16 means
                        // the item's lowest byte is vals[Count - 3]. The remainder, BitOffset % 8,
                        // is the bit position CalcSubIndexVal uses for fields shorter than a byte.
                        int numBytes = ri.BitOffset / 8;
                        int numBits = 0;
                        string numType = "";
                        // The item's length and type come from its DataTypeRef, looked up in the
                        // port's IODD and then in the standard definitions, or else from its
                        // inline SimpleType. With neither, numType stays empty and numBits 0, so
                        // the item takes the signed branch and CalcSubIndexVal adds nothing for
                        // it.
                        if (!string.IsNullOrEmpty(ri.DataTypeRef))
                        {
                            IODD_DataType riDType = FindIODDDataType(ri.DataTypeRef, portNum);
                            if (riDType == null)
                                riDType = FindStdDefDataType(ri.DataTypeRef);
                            numBits = riDType.BitLen;
                            numType = riDType.Type;
                        }
                        else if (ri.SimpleType != null)
                        {
                            numBits = ri.SimpleType.BitLen;
                            numType = ri.SimpleType.Type;
                        }
                        // Type names are matched by substring, strings and floats first.
                        // 'UInteger' selects unsigned decoding, and any other type name goes
                        // through the signed path.
                        if (numType.Contains("StringT"))
                        {
                            GetStringFromBytes(vals, ri.BitOffset, ri.SubIndex, numBits, SubIdxRetVals);
                        }
                        else if (numType.Contains("Float32T"))
                        {
                            CalcSubIndexFloatVal(vals, ri.BitOffset, ri.SubIndex, SubIdxRetVals);
                        }
                        else if (numType.Contains("UInteger"))
                        {
                            CalcSubIndexVal(vals, ri.BitOffset, ri.SubIndex, numBytes, numBits, SubIdxRetVals, false);
                        }
                        else
                        {
                            CalcSubIndexVal(vals, ri.BitOffset, ri.SubIndex, numBytes, numBits, SubIdxRetVals, true);
                        }
                    }
                }
                else if (refedDtype.Type.Contains("StringT"))
                {
                    // A plain string uses the whole buffer: passing vals.Count as the length makes
                    // the start offset 0, so every read byte is decoded under key 0.
                    GetStringFromBytes(vals, 0, 0, vals.Count, SubIdxRetVals);
                }
                else if (refedDtype.SingleValues.Count > 0 || refedDtype.ValueRanges.Count > 0)  //a pain to get byte byte index as users might define first byte in type def as
                {                                                                           //16 bit...16/8 = 2 but it's really the first byte in type def
                    // Whole-value decoding starts at byte index 0, the last byte of vals, and
                    // covers BitLen bits toward the front. For example, 16 bits over [0x01, 0x2C]
                    // give 300.
                    if (refedDtype.Type.Contains("UInteger"))
                    {
                        CalcSubIndexVal(vals, 0, 0, 0, refedDtype.BitLen, SubIdxRetVals, false);
                    }
                    else
                    {
                        CalcSubIndexVal(vals, 0, 0, 0, refedDtype.BitLen, SubIdxRetVals, true);
                    }
                }
                else if (refedDtype.Type.Contains("UInteger"))
                    CalcSubIndexVal(vals, 0, 0, 0, refedDtype.BitLen, SubIdxRetVals, false);
                else
                    CalcSubIndexVal(vals, 0, 0, 0, refedDtype.BitLen, SubIdxRetVals, true);
            }

            return SubIdxRetVals;
        }

        /// <summary>
        /// Decodes UTF-8 text into retval[subIndex], with the start counted from the end:
        /// byteOffset = Count - numBytes - bitOffset/8. So with 10 read bytes, numBytes 4 and
        /// bitOffset 16, the text is bytes 4 to 7. An empty buffer stores 'Err'. Dictionary.Add
        /// throws if subIndex is already present.
        /// </summary>
        private void GetStringFromBytes(List<byte> vals, int bitOffset, UInt16 subIndex, int numBytes, Dictionary<int, string> retval)
        {
            if (vals.Count > 0)
            {

                int byteIndex = bitOffset / 8;
                int byteOffset = 0;

                string wholeStr;
                if (vals.Count >= numBytes)
                {
                    byteOffset = vals.Count - numBytes - byteIndex; //check for enough actual bytes in response.

                    wholeStr = Encoding.UTF8.GetString(vals.ToArray(), byteOffset, numBytes);
                }
                else
                {

                    var SendInfo = new Dictionary<string, string>
                    {
                        { "Event", "GetStringFromBytes" },
                        { "Username", Environment.UserName },
                        { "DeviceType", IOLMstrName },
                        { "IOLDeviceName", IOLProdNames[_curPort] },
                        { "vals.Count", vals.Count.ToString() },
                        { "numBytes", numBytes.ToString() }

                    };

                    Utils.SendSentryMessage(SendInfo, "Prod " +  " Bad string length");
                    // When fewer bytes were read than expected, the event is reported through
                    // Utils.SendSentryMessage. The whole buffer is then decoded from byteOffset,
                    // which is still 0 here.
                    wholeStr = Encoding.UTF8.GetString(vals.ToArray(), byteOffset, vals.Count);
                }
                retval.Add(subIndex, wholeStr);
            }
            else
            {
                retval.Add(subIndex, "Err");
            }

        }

        /// <summary>
        /// Reads the four bytes that end bitOffset/8 bytes before the end of vals and hands them to
        /// BitConverter in reverse order. On a little-endian machine this treats the buffer as most
        /// significant byte first: [0x3F, 0x80, 0x00, 0x00] at offset 0 becomes {00, 00, 80, 3F},
        /// which is 1.0. Nothing is stored for a null or empty buffer. The float is formatted with
        /// the current culture.
        /// </summary>
        private void CalcSubIndexFloatVal(List<byte> vals, int bitOffset, UInt16 subIndex, Dictionary<int, string> retval)
        {
            if (vals != null && vals.Count > 0)
            {
                int wordsOffset = bitOffset / 8;
                float flt = BitConverter.ToSingle(new byte[] { vals[vals.Count - 1 - wordsOffset],
                                                                            vals[vals.Count - 1 - wordsOffset - 1],
                                                                            vals[vals.Count - 1 - wordsOffset - 2],
                                                                            vals[vals.Count - 1 - wordsOffset - 3] }, 0);
                retval.Add(subIndex, flt.ToString());
            }
        }

        /// <summary>
        /// Decodes one integer field into retval[subIndex]. byteIndex counts from the end of vals,
        /// and bytes further forward are more significant. subIndexBitLen chooses the width: 1 to 7
        /// bits inside one byte, or 8, 16, 32 or 64 bits. Any other length, or a null or empty
        /// buffer, adds nothing. Reading past the buffer, or a duplicate subIndex, throws inside
        /// the try and is reported rather than passed to the caller.
        /// </summary>
        private void CalcSubIndexVal(List<byte> vals, int bitOffset, UInt16 subIndex, int byteIndex, int subIndexBitLen, Dictionary<int, string> retval, bool signedVal)
        {
            try
            {
                if (vals != null && vals.Count > 0)
                {
                    switch (subIndexBitLen)
                    {
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 7:
                            // For fields shorter than a byte, bitOffset % 8 is the field's lowest
                            // bit within the byte. The byte is masked with CreateByteMask(length,
                            // bitIndex) and shifted right by bitIndex. For example, bitOffset 10
                            // with a 3-bit field reads byte index 1 (the caller passes 10/8) at
                            // bit position 2.
                            byte bitIndex = (byte)(bitOffset % 8);
                            byte mask = CreateByteMask((UInt16)subIndexBitLen, bitIndex);
                            byte val = (byte)(vals[vals.Count - 1 - byteIndex] & mask);
                            val >>= bitIndex;
                            retval.Add(subIndex, val.ToString());
                            break;
                        case 8:
                            byte wholeVal = vals[vals.Count - 1 - byteIndex];
                            string wholeStrVal = "";
                            if (signedVal)
                            {
                                // Two's complement worked out by hand: 0xFE inverts to 0x01, so
                                // the text is -(1 + 1) = -2.
                                if ((wholeVal & 0x80) > 0)      //neg
                                {
                                    byte temp = (byte)~wholeVal;
                                    wholeStrVal = (0 - (temp + 1)).ToString();
                                }
                                else
                                    wholeStrVal = wholeVal.ToString();
                            }
                            else
                                wholeStrVal = wholeVal.ToString();
                            retval.Add(subIndex, wholeStrVal);
                            break;
                        case 16:
                            byte val1 = vals[vals.Count - 1 - byteIndex];
                            // The byte before the one at byteIndex is the high byte: vals [0x12,
                            // 0x34] with byteIndex 0 give 0x1234 = 4660.
                            UInt16 val2 = (UInt16)(vals[vals.Count - 1 - byteIndex - 1] * 256 + val1);
                            string wholeStrVal16 = "";
                            if (signedVal)
                            {
                                // 0xFFFF inverts to 0 and shows -1; 0x8000 inverts to 0x7FFF and
                                // shows -32768.
                                if ((val2 & 0x8000) > 0)
                                {
                                    UInt16 temp = (UInt16)~val2;
                                    wholeStrVal16 = (0 - (temp + 1)).ToString();
                                }
                                else
                                    wholeStrVal16 = val2.ToString();
                            }
                            else
                                wholeStrVal16 = val2.ToString();
                            retval.Add(subIndex, wholeStrVal16);
                            break;
                        case 32:
                            byte val3 = vals[vals.Count - 1 - byteIndex];
                            byte val4 = vals[vals.Count - 1 - byteIndex - 1];
                            byte val5 = vals[vals.Count - 1 - byteIndex - 2];
                            // Four bytes ending at byteIndex, most significant first: [0x00, 0x01,
                            // 0x00, 0x00] give 65536.
                            UInt32 val6 = (UInt32)(vals[vals.Count - 1 - byteIndex - 3] * 256 * 256 * 256 + (UInt32)val5 * 256 * 256 + val4 * 256 + val3);
                            string wholeStrVal32 = "";
                            if (signedVal)
                            {
                                if ((val6 & 0x80000000) > 0)
                                {
                                    UInt32 temp = ~val6;
                                    // The long cast keeps the lowest value in range: 0x80000000
                                    // inverts to 0x7FFFFFFF and shows -2147483648.
                                    wholeStrVal32 = (0 - ((long)temp + 1)).ToString();
                                }
                                else
                                    wholeStrVal32 = val6.ToString();
                            }
                            else
                                wholeStrVal32 = val6.ToString();
                            retval.Add(subIndex, wholeStrVal32);
                            break;

                        case 64:
                            // Eight bytes are summed into a double, with byte i from the end
                            // weighted by 256^i. signedVal is not consulted for this width.
                            double wholeDec = 0;
                            for (int i = 0; i < 8; i++)
                            {
                                wholeDec += (vals[vals.Count - 1 - byteIndex - i]) * Math.Pow(256, i);
                            }
                            retval.Add(subIndex, wholeDec.ToString());
                            break;
                        // Widths not listed store nothing, for example 0 for a record item with no
                        // type, or 12 or 24 bits. Callers then show 'Err'.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                string pattern = " ";
                // Line breaks in the exception message become spaces before the details are sent
                // through Utils.SendSentryMessage. The failed subindex gets no entry.
                string replacement = Regex.Replace(ex.Message, @"\r\n?|\n", pattern);

                var SendInfo = new Dictionary<string, string>
                {
                    { "Event", "CalcSubIndexVal threw exception"},
                    { "Username", Environment.UserName },
                    { "DeviceType", IOLMstrName },
                    { "ProductID", TheModel.IOLDevInfos[_curPort].DevData.ProductID.Trim('\0') },
                    { "DeviceID", TheModel.IOLDevInfos[_curPort].DevData.DevID },
                    {"ExceptionMsg", replacement },
                    {"ValsCount", vals.Count.ToString() },
                    {"BitOffset", bitOffset.ToString() },
                    {"SubIndex", subIndex.ToString() },
                    {"ByteIndex", byteIndex.ToString() },
                    {"SubIndexBitLen", subIndexBitLen.ToString() }


                };

                Utils.SendSentryMessage(SendInfo, "Prod " +  " CalcSubIndexVal Exception");
            }
        }

        /// <summary>
        /// Linear search of the data types in the device description loaded for portNum. Returns
        /// the first type whose Id equals dTypeName exactly, or null.
        /// </summary>
        private IODD_DataType FindIODDDataType(string dTypeName, int portNum)
        {
            IODD_DataType retVal = null;
            foreach (IODD_DataType dType in TheModel.IOLDevInfos[portNum].IoddData.DataTypes)
            {
                if (dType.Id == dTypeName)
                {
                    retVal = dType;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same lookup as FindIODDDataType, over the datatypes of the standard definitions file.
        /// Returns null when the id is not among them.
        /// </summary>
        private IODD_DataType FindStdDefDataType(string dataTypeID)
        {
            IODD_DataType retVal = null;
            foreach (IODD_DataType dType in TheModel.IOLStdDefData.DataTypes)
            {
                if (dType.Id == dataTypeID)
                {
                    retVal = dType;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Rebuilds WriteBytesRaw from the WriteBytes text according to curDataState. In ASCII mode
        /// (2) every character becomes one byte, spaces included. In hex (0) and decimal (1) the
        /// text is split on single spaces, and empty pieces from repeated or trailing spaces are
        /// skipped, so hex '0A FF ' gives [10, 255]. A piece that is not a byte, such as '1FF' in
        /// hex or '256' in decimal, throws from byte.Parse, as does a character above 255 in
        /// Convert.ToByte. By then the list is already cleared and partly refilled.
        /// </summary>
        private void SetWriteBytesRaw()
        {
            WriteBytesRaw.Clear();
            if (curDataState == 2)  //ascii
            {
                for (int i = 0; i < WriteBytes.Length; i++)
                {
                    WriteBytesRaw.Add(Convert.ToByte(WriteBytes[i]));
                }
            }
            else
            {
                string[] listItems = WriteBytes.Split(' ');
                foreach(string v in listItems)
                {
                    if(!string.IsNullOrEmpty(v))
                    {
                        if (curDataState == 0)
                            WriteBytesRaw.Add(byte.Parse(v, System.Globalization.NumberStyles.AllowHexSpecifier));
                        else
                            WriteBytesRaw.Add(byte.Parse(v));
                    }
                }
            }


        }


        /// <summary>
        /// Reads the index and subindex typed into the panel through ReadIndSubInd. Values outside
        /// 0 to 65535 fail to parse and end in the same message box as any exception from the read
        /// itself.
        /// </summary>
        private void ReadISDUImpl()
        {
            // Index text that is not a number is reported instead of ending the program.
            try
            {
                ReadIndSubInd(UInt16.Parse(ReadIndex), UInt16.Parse(ReadSubIndex));
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Command failed");
            }
        }

        /// <summary>
        /// Waits until _insidePolling is false, checking every 10 ms. It then sets _inhibitPolling
        /// while the write and the following UpdateProcessData run, and the finally block clears
        /// it. The bytes sent are WriteBytesRaw, which SetWriteBytesRaw fills, not the WriteBytes
        /// text.
        /// </summary>
        private async void WriteISDUImpl()
        {
            while (_insidePolling)
            {
                // Wait a bit before checking again  
                await System.Threading.Tasks.Task.Delay(10);
            }
            _inhibitPolling = true;
            // Index text that is not a number, or a failed write or update, is reported, and
            // polling resumes in every case.
            try
            {
                WriteIndSubInd(UInt16.Parse(WriteIndex), UInt16.Parse(WriteSubIndex), WriteBytesRaw, -1);  //-1 -> just use size of WriteBytesRaw
                //now grab any PDO's that might be returned as a result of the write
                UpdateProcessData();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Command failed");
            }
            finally
            {
                _inhibitPolling = false;
            }
        }

        /// <summary>
        /// Switches the panel to ASCII view. The read bytes are shown again as ASCII text, with
        /// bytes above 0x7F becoming '?', and the write text is rebuilt from WriteBytesRaw when it
        /// has bytes. curDataState is set to 2 before WriteBytes is assigned and again at the end,
        /// so the mode changes even when there are no bytes.
        /// </summary>
        private void RadChangeToCharCmdImpl()
        {
            if (ReadBytesRaw.Count > 0)
            {
                string str = Encoding.ASCII.GetString(ReadBytesRaw.ToArray());
                ReadBytes = str;
            }

            if (WriteBytesRaw.Count > 0)
            {
                curDataState = 2;
                string str = Encoding.ASCII.GetString(WriteBytesRaw.ToArray());
                WriteBytes = str;
            }
            curDataState = 2;
        }

        /// <summary>
        /// Switches to hex view, where each read byte shows as two upper-case digits and a space,
        /// so [10, 255] becomes '0A FF '. The write text is rebuilt from WriteBytesRaw only when
        /// coming from decimal or ASCII, or when the text is empty; text already in hex is kept as
        /// typed. curDataState ends at 0 in every case.
        /// </summary>
        private void RadChangeToHexCmdImpl()
        {
            StringBuilder sb = new StringBuilder();
            if (ReadBytesRaw.Count > 0)
            {
                foreach (byte b in ReadBytesRaw)
                {
                    sb.AppendFormat("{0:X2} ", b);
                }
                ReadBytes = sb.ToString();
            }

            if (WriteBytesRaw.Count > 0)
            {
                sb.Clear();
                if (curDataState == 1 || curDataState == 2 || string.IsNullOrEmpty(WriteBytes)) //need to update write bytes
                {
                    foreach (byte b in WriteBytesRaw)
                    {
                        sb.AppendFormat("{0:X2} ", b);
                    }
                    curDataState = 0;
                    WriteBytes = sb.ToString();
                }
            }
            curDataState = 0;
        }

        /// <summary>
        /// Decimal counterpart of the hex switch: '{0:G}' prints each byte in decimal followed by a
        /// space, so [10, 255] becomes '10 255 '. The write text is rebuilt only when coming from
        /// hex or ASCII or when it is empty, and curDataState ends at 1.
        /// </summary>
        private void RadChangeToDecCmdImpl()
        {
            StringBuilder sb = new StringBuilder();

            if (ReadBytesRaw.Count > 0)
            {
                foreach (byte b in ReadBytesRaw)
                {
                    sb.AppendFormat("{0:G} ", b);
                }
                ReadBytes = sb.ToString();
            }

            if (WriteBytesRaw.Count > 0)
            {
                sb.Clear();
                if (curDataState == 0 || curDataState == 2 || string.IsNullOrEmpty(WriteBytes))//need to update write bytes
                {
                    foreach (byte b in WriteBytesRaw)
                    {
                        sb.AppendFormat("{0:G} ", b);
                    }
                    curDataState = 1;
                    WriteBytes = sb.ToString();
                }
            }
            curDataState = 1;
        }



        /// <summary>
        /// Flips Show3ExtraColsOnPDIPDO each time it is called.
        /// </summary>
        private async void ToggleAdvPDIPDOCMDImpl()
        {
            Show3ExtraColsOnPDIPDO = !Show3ExtraColsOnPDIPDO;
        }



    }
}
