/*
 * Copies one port's parsed IODD device description into that port's model entries: the maintenance
 * menu tree, the standard and user variable definitions, the direct parameter overlay, the feature
 * flags and the input and output process data layouts. Every method takes a port number that
 * indexes TheModel.IOLDevInfos and reads from that entry's IODDFILE.ProfileBody.DeviceFunction.
 * Each builds fresh objects and assigns them to IoddData or DevData at the end, replacing what was
 * there. Display names are looked up in the port's IoddData.TextStrs by IODD text id, and data
 * type references are resolved through IoddData.DataTypes and FindIODDDataType. This code only
 * reads those tables, so they must already hold the file's entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        /// <summary>
        /// Builds a MenuData from the maintenance role menu set and the menu collection. The role
        /// set holds only four menu ids. The full menus, with their variable, record and sub-menu
        /// references, come from MenuColl and can be matched to those ids through MenuItem.Id.
        /// </summary>
        private void GetUIItemsFromIODD(int portNum)
        {
            MenuData TheMenuData = new MenuData();

            var MntMenuSet =
                TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.UserInterface
                    .MaintenanceRoleMenuSet;

            var MenuColl =
                TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.UserInterface.MenuCollection;
            

            // Without a maintenance role menu set nothing is stored, and the user is told instead.
            // The menu collection is not read in that case.
            if (MntMenuSet != null)
            {
                // A missing role menu yields an empty id rather than null, so each of the four ids
                // is always a string.
                TheMenuData.MaintMenuSet.IdentMenu = MntMenuSet.IdentificationMenu == null
                    ? ""
                    : MntMenuSet.IdentificationMenu.MenuId;
                TheMenuData.MaintMenuSet.ParamMenu = MntMenuSet.ParameterMenu == null
                    ? ""
                    : MntMenuSet.ParameterMenu.MenuId;
                TheMenuData.MaintMenuSet.ObservMenu = MntMenuSet.ObservationMenu == null
                    ? ""
                    : MntMenuSet.ObservationMenu.MenuId;
                TheMenuData.MaintMenuSet.DiagMenu = MntMenuSet.DiagnosisMenu == null
                    ? ""
                    : MntMenuSet.DiagnosisMenu.MenuId;
                // If the collection is missing, the role ids read above are dropped with
                // TheMenuData and IoddData.Menus keeps its earlier value.
                if (MenuColl != null)
                {
                    foreach (var temp in MenuColl.Menus)
                    {
                        MenuItem tempMI = new MenuItem();
                        tempMI.Id = temp.Id;
                        // A menu without a Name keeps the MenuItem default name. Otherwise its
                        // text id is resolved to the display string.
                        if(temp.Name!=null) tempMI.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[temp.Name.TextId];
                        if (temp.VariableRefs != null)
                        {
                            foreach (var TheVarMenuItem in temp.VariableRefs)
                            {
                                VarRefmnu TheVarRefMenu = new VarRefmnu();
                                TheVarRefMenu.VariableID = TheVarMenuItem.VariableId;
                                // Only a button reference sets ValueRef, HasButton and IsCustom. A
                                // plain variable reference carries just its variable id.
                                if (TheVarMenuItem.Button != null)
                                {
                                    TheVarRefMenu.ValueRef = TheVarMenuItem.Button.ButtonValue.ToString();
                                    TheVarRefMenu.HasButton = true;
                                    TheVarRefMenu.IsCustom = false;
                                    // IsCustom becomes true only when FindUserVar returns a
                                    // variable whose Index is nonzero. A null result or Index 0
                                    // leaves it false.
                                    UserVar TheVar = FindUserVar(TheVarMenuItem.VariableId, portNum);
                                    if ((TheVar != null) && TheVar.Index != 0)
                                    {
                                        TheVarRefMenu.IsCustom = true;
                                    }
                                }

                                tempMI.VarRefs.Add(TheVarRefMenu);
                            }
                        }

                        if (temp.RecordItemRefs != null)
                        {
                            foreach (var TheRecMenuItem in temp.RecordItemRefs)
                            {
                                RecordRefmnu TheVarRefMenu = new RecordRefmnu();
                                TheVarRefMenu.ID = TheRecMenuItem.VariableId;
                                // UnitCode is always turned into text. Gradient becomes an empty
                                // string when the IODD gives none.
                                TheVarRefMenu.UnitCode = TheRecMenuItem.UnitCode.ToString();
                                TheVarRefMenu.Gradient = TheRecMenuItem.Gradient != null
                                    ? TheRecMenuItem.Gradient.ToString()
                                    : "";
                                if (TheRecMenuItem.Button != null)
                                {
                                    TheVarRefMenu.ValueRef = TheRecMenuItem.Button.ButtonValue.ToString();
                                    TheVarRefMenu.HasButton = true;
                                    TheVarRefMenu.IsCustom = false;
                                    // Same custom test as for variable buttons: a found user
                                    // variable with a nonzero Index marks the button custom.
                                    UserVar TheVar = FindUserVar(TheRecMenuItem.VariableId, portNum);
                                    if ((TheVar != null) && TheVar.Index != 0) TheVarRefMenu.IsCustom = true;
                                }

                                // Subindex is copied for every record reference, whether or not it
                                // has a button.
                                TheVarRefMenu.Subindex = TheRecMenuItem.Subindex;
                                tempMI.RecordRefs.Add(TheVarRefMenu);
                            }
                        }

                        if (temp.MenuRefs != null)
                        {
                            foreach (var TheMenuRefItem in temp.MenuRefs)
                            {
                                MenuRefmnu TheMenuRef = new MenuRefmnu();
                                TheMenuRef.ID = TheMenuRefItem.MenuId;
                                // Cond is set only when the menu reference carries a condition.
                                // Otherwise it keeps the MenuRefmnu default.
                                if (TheMenuRefItem.Condition != null)
                                {
                                    Condition TheCond = new Condition();
                                    TheCond.Id = TheMenuRefItem.Condition.VariableId;
                                    TheCond.Val = TheMenuRefItem.Condition.Value1;
                                    // A missing condition subindex becomes 0 before the cast to
                                    // ushort. For example, Subindex 3 gives 3 and an absent one
                                    // gives 0.
                                    TheCond.Subindex = (ushort)(TheMenuRefItem.Condition.Subindex != null
                                        ? TheMenuRefItem.Condition.Subindex
                                        : 0);
                                    TheMenuRef.Cond = TheCond;
                                }

                                tempMI.MenuRefs.Add(TheMenuRef);
                            }
                        }

                        // Menus are appended in the order the collection lists them.
                        TheMenuData.MenuItems.Add(tempMI);
                    }

                    TheModel.IOLDevInfos[portNum].IoddData.Menus = TheMenuData;
                }
            }
            else
            {
                MessageBox.Show("IODD doesn't have Maintenance Menu");
                // The time parts are not zero padded, so 9:05:03.007 is logged as "9:5:3:7".
                var TheStr = String.Format("{0}:{1}:{2}:{3} - IODD doesn't have Maintenance Menu", DateTime.Now.Hour,
                    DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                MainViewModel._notes.AddLine(TheStr);
            }
        }

        /// <summary>
        /// Reads the standard variables, the user variables and the direct parameter overlay, in
        /// that order. Each call overwrites only its own part of IoddData.Variables. A file with no
        /// variable collection leaves all three as they were.
        /// </summary>
        private void GetVariablesFromIODD(int portNum)
        {
            var VarColl =
                TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.VariableCollection;

            if (VarColl != null)
            {
                GetIODDStdVars(VarColl, portNum);
                GetIODDUserVars(VarColl, portNum);
                GetIODDDirParamOverlay(VarColl, portNum);
            }
        }

        /// <summary>
        /// Fills Variables.Overlay from the direct parameter overlay, if the collection has one.
        /// Otherwise Overlay is not touched.
        /// </summary>
        private void GetIODDDirParamOverlay(LiquidXmlObjectsIODD113.Iodd.VariableCollectionTCt VarColl, int portNum)
        {
            if (VarColl.DirectParameterOverlay != null)
            {
                var temp = VarColl.DirectParameterOverlay;
                DirParamOverly tempOverlay = new DirParamOverly();
                tempOverlay.ExcludeFromDS = temp.ExcludedFromDataStorage.Value;
                // Access rights are kept as the lowercased enum name, matching how GetIODDUserVars
                // stores them.
                tempOverlay.ReadWrite = temp.AccessRights.ToString().ToLower();
                tempOverlay.ID = temp.Id;
                tempOverlay.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[temp.Name.TextId];
                // A missing description becomes an empty string here, while GetIODDUserVars leaves
                // it unset.
                tempOverlay.Description = temp.Description != null
                    ? TheModel.IOLDevInfos[portNum].IoddData.TextStrs[temp.Description.TextId]
                    : "";
                // The overlay gets no default value of its own. Per-subindex defaults live in
                // Records.
                tempOverlay.DefaultVal = string.Empty;
                // Records is assigned only when at least one record item info exists, so an
                // overlay without any keeps the DirParamOverly default.
                if (temp.RecordItemInfos.Count > 0)
                {
                    List<RecordItemInfo> temp1 = new List<RecordItemInfo>();
                    foreach (var recItSubInf in temp.RecordItemInfos)
                    {
                        RecordItemInfo tempRecItInf = new RecordItemInfo();
                        tempRecItInf.SubIndex = recItSubInf.Subindex;
                        tempRecItInf.DefaultVal = recItSubInf.DefaultValue;
                        tempRecItInf.ModifiesOtherVars = recItSubInf.ModifiesOtherVariables.Value;
                        tempRecItInf.ExcludedFromDS = recItSubInf.ExcludedFromDataStorage.Value;
                        temp1.Add(tempRecItInf);
                    }

                    tempOverlay.Records = temp1;
                }

                // Datatype and DatatypeRef are checked separately. An inline type is expanded
                // through ProcessIODDFileDatatype, while a reference only has its id stored and is
                // not resolved.
                if (temp.Datatype != null)
                {
                    IODD_DataType itsType = new IODD_DataType();
                    itsType = ProcessIODDFileDatatype(temp.Datatype, portNum);
                    tempOverlay.DType = itsType;
                }

                if (temp.DatatypeRef != null)
                {
                    tempOverlay.DataTypeRef = temp.DatatypeRef.DatatypeId;
                }
                
                TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay = tempOverlay;
            }
        }

        /// <summary>
        /// Converts every standard variable reference into a StdVar and replaces Variables.StdVars
        /// with the new list. A collection with no references yields an empty list.
        /// </summary>
        private void GetIODDStdVars(LiquidXmlObjectsIODD113.Iodd.VariableCollectionTCt VarColl, int portNum)
        {
            List<StdVar> TheStdVarList = new List<StdVar>();
            foreach (var stdVar in VarColl.StdVariableRefs)
            {
                StdVar tempStdVar = new StdVar();
                tempStdVar.ExcludeFromDS = stdVar.ExcludedFromDataStorage.Value;
                // A missing fixed length restriction is stored as 0.
                tempStdVar.FixedLenRestrict = (stdVar.FixedLengthRestriction != null)
                    ? stdVar.FixedLengthRestriction.Value
                    : (byte)0;
                tempStdVar.ID = stdVar.Id;
                tempStdVar.DefaultVal = stdVar.DefaultValue;
                // Each of the four optional lists below is assigned only when the IODD entry has
                // items, so an empty one keeps the StdVar default.
                if (stdVar.SingleValues.Count > 0)
                {
                    List<SingleValue> singleValues = new List<SingleValue>();
                    foreach (var val in stdVar.SingleValues)
                    {
                        SingleValue singleValue = new SingleValue();
                        // Single value names are display strings resolved from their text ids. Val
                        // keeps the IODD value as parsed.
                        singleValue.Name = TheModel.IOLDevInfos[portNum].IoddData
                            .TextStrs[val.Name.TextId];
                        singleValue.Val = val.Value1;
                        singleValues.Add(singleValue);
                    }

                    tempStdVar.SingleValues = singleValues;
                }

                if (stdVar.StdSingleValueRefs.Count > 0)
                {
                    List<StdSingleValRef> StdSingleValues = new List<StdSingleValRef>();
                    foreach (var stdsvalref in stdVar.StdSingleValueRefs)
                    {
                        StdSingleValRef ssvr = new StdSingleValRef();
                        // Standard single value references keep only their value, with no name
                        // lookup.
                        ssvr.Val = stdsvalref.Value1;
                        StdSingleValues.Add(ssvr);
                    }

                    tempStdVar.StdSingleValRefs = StdSingleValues;
                }

                if (stdVar.ValueRanges.Count > 0)
                {
                    List<ValueRange> tempVR = new List<ValueRange>();
                    foreach (var temp1 in stdVar.ValueRanges)
                    {
                        ValueRange vr = new ValueRange();
                        // Value range bounds are copied as they are. Only the range name is
                        // resolved to text.
                        vr.Name = TheModel.IOLDevInfos[portNum].IoddData
                            .TextStrs[temp1.Name.TextId];
                        vr.Upper = temp1.UpperValue;
                        vr.Lower = temp1.LowerValue;
                        tempVR.Add(vr);
                    }
                    tempStdVar.ValueRanges = tempVR;
                }

                if (stdVar.StdRecordItemRefs.Count > 0)
                {
                    List<StdRecItem> stdrecs = new List<StdRecItem>();
                    foreach (var stdRecItemRef in stdVar.StdRecordItemRefs)
                    {
                        StdRecItem tempRecItem = new StdRecItem();
                        // Each standard record item keeps its subindex and default. Its named
                        // single values are built the same way as the variable's own list.
                        tempRecItem.SubIndex = stdRecItemRef.Subindex;
                        tempRecItem.DefaultVal = stdRecItemRef.DefaultValue;
                        if (stdRecItemRef.SingleValues.Count > 0)
                        {
                            List<SingleValue> singleValues = new List<SingleValue>();
                            foreach (var val in stdRecItemRef.SingleValues)
                            {
                                SingleValue singleValue = new SingleValue();
                                singleValue.Name = TheModel.IOLDevInfos[portNum].IoddData
                                    .TextStrs[val.Name.TextId];
                                singleValue.Val = val.Value1;
                                singleValues.Add(singleValue);
                            }

                            tempRecItem.SingleValues = singleValues;
                        }
                        stdrecs.Add(tempRecItem);
                    }

                    tempStdVar.StdRecords = stdrecs;
                }

                TheStdVarList.Add(tempStdVar);
            }

            TheModel.IOLDevInfos[portNum].IoddData.Variables.StdVars = TheStdVarList;
        }

        /// <summary>
        /// Converts every user variable into a UserVar and replaces Variables.Vars with the new
        /// list. The Index copied here is what the menu code checks through FindUserVar to set
        /// IsCustom.
        /// </summary>
        private void GetIODDUserVars(LiquidXmlObjectsIODD113.Iodd.VariableCollectionTCt VarColl, int portNum)
        {
            List<UserVar> TheUserVarList = new List<UserVar>();
            foreach (var userVar in VarColl.Variables)
            {
                UserVar tempUserVar = new UserVar();
                tempUserVar.ExcludeFromDS = userVar.ExcludedFromDataStorage.Value;
                tempUserVar.ReadWrite = userVar.AccessRights.ToString().ToLower();
                tempUserVar.ID = userVar.Id;
                tempUserVar.Index = userVar.Index;
                tempUserVar.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[userVar.Name.TextId];
                // Description is set only when present and otherwise keeps the UserVar default.
                if (userVar.Description != null)
                {
                    tempUserVar.Description =
                        TheModel.IOLDevInfos[portNum].IoddData.TextStrs[userVar.Description.TextId];
                }

                tempUserVar.DefaultVal = userVar.DefaultValue;
                // Record item infos are copied per subindex with their defaults and data storage
                // flags. The list is assigned only when non-empty.
                if (userVar.RecordItemInfos.Count > 0)
                {
                    List<RecordItemInfo> temp1 = new List<RecordItemInfo>();
                    foreach (var recItSubInf in userVar.RecordItemInfos)
                    {
                        RecordItemInfo tempRecItInf = new RecordItemInfo();
                        tempRecItInf.SubIndex = recItSubInf.Subindex;
                        tempRecItInf.DefaultVal = recItSubInf.DefaultValue;
                        tempRecItInf.ModifiesOtherVars = recItSubInf.ModifiesOtherVariables.Value;
                        tempRecItInf.ExcludedFromDS = recItSubInf.ExcludedFromDataStorage.Value;
                        temp1.Add(tempRecItInf);
                    }

                    tempUserVar.Records = temp1;
                }

                // bitLength comes from the inline type's BitLen when the variable declares its
                // type in place.
                if (userVar.Datatype != null) 
                {
                    IODD_DataType itsType = new IODD_DataType();
                    itsType = ProcessIODDFileDatatype(userVar.Datatype, portNum);
                    tempUserVar.DType = itsType;
                    tempUserVar.bitLength = tempUserVar.DType.BitLen;
                }

                // For a type reference, the id is stored and the referenced type is looked up to
                // take its BitLen. If both forms were present, this later assignment would decide
                // bitLength.
                if (userVar.DatatypeRef != null)
                {
                    tempUserVar.DataTypeRef = userVar.DatatypeRef.DatatypeId;
                    IODD_DataType itsType = FindIODDDataType(userVar.DatatypeRef.DatatypeId, portNum);
                    tempUserVar.bitLength = itsType.BitLen;
                }

                TheUserVarList.Add(tempUserVar);
            }

            TheModel.IOLDevInfos[portNum].IoddData.Variables.Vars = TheUserVarList;
        }

        /// <summary>
        /// Copies the feature flags and the four supported access locks into IoddData.Features. A
        /// file without Features leaves them unchanged.
        /// </summary>
        private void GetFeatures(int portNum)
        {
            var TheFeatures = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.Features;
            if (TheFeatures != null)
            {
                TheModel.IOLDevInfos[portNum].IoddData.Features.BlockParam = TheFeatures.BlockParameter;
                TheModel.IOLDevInfos[portNum].IoddData.Features.DataStorage = TheFeatures.DataStorage;
                TheModel.IOLDevInfos[portNum].IoddData.Features.ProfChar = TheFeatures.ProfileCharacteristic;
                // The null test runs first and && short-circuits, so each lock is false when
                // SupportedAccessLocks is absent, rather than being read from a missing object.
                TheModel.IOLDevInfos[portNum].IoddData.Features.SupportedAccessLocks.DataStorage =
                    (TheFeatures.SupportedAccessLocks != null) && (TheFeatures.SupportedAccessLocks.DataStorage);
                TheModel.IOLDevInfos[portNum].IoddData.Features.SupportedAccessLocks.Parameter =
                    (TheFeatures.SupportedAccessLocks != null) && (TheFeatures.SupportedAccessLocks.Parameter);
                TheModel.IOLDevInfos[portNum].IoddData.Features.SupportedAccessLocks.LocalParameterization =
                    (TheFeatures.SupportedAccessLocks != null) && (TheFeatures.SupportedAccessLocks
                        .LocalParameterization);
                TheModel.IOLDevInfos[portNum].IoddData.Features.SupportedAccessLocks.LocalUI =
                    (TheFeatures.SupportedAccessLocks != null) && (TheFeatures.SupportedAccessLocks
                        .LocalUserInterface);
            }
        }

        /// <summary>
        /// Builds the output process data layout for the chosen ProcessData entry and stores it in
        /// DevData.ProcessDataOUTParams. Inline record and boolean types and referenced record
        /// types are handled. Any other type leaves the stored layout as it was.
        /// </summary>
        private void GetProcessDataOUT(int portNum)
        {
            ProcessDataCls TheProcessData = new ProcessDataCls();
            TheProcessData.UsesStdVar = false;
            int tempIdx = 0;

            //figure which idx to use since the Instances are not in the 'correct' order
            tempIdx = GetProcessDataIndex(portNum);

            var tempColl = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.ProcessDataCollection
                .ProcessData[tempIdx].ProcessDataOut;

            if (tempColl != null)
            {
                // The field length is the BitLength declared on ProcessDataOut itself, not one
                // taken from its data type.
                TheProcessData.BitLenOfField = tempColl.BitLength;

                if (tempColl.Datatype != null)
                {
                    // The inline type is told apart by a substring of its runtime class name, so
                    // any class whose name contains "RecordT" takes this branch.
                    if (tempColl.Datatype.GetType().Name.Contains("RecordT"))
                    {
                        foreach (var recitem in (tempColl.Datatype as LiquidXmlObjectsIODD113.Iodd.RecordTCt).RecordItems)
                        {
                            ProcessDataItemCls tempProcDataItem = new ProcessDataItemCls();
                            tempProcDataItem.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[recitem.Name.TextId];
                            tempProcDataItem.SubIndex = recitem.Subindex;
                            tempProcDataItem.BitOffset = recitem.BitOffset;
                            string tempString = string.Empty;
                            ushort tempLen = 0;
                            if (recitem.SimpleDatatype != null)
                            {
                                tempString = recitem.SimpleDatatype.GetType().Name;
                                // For an inline simple type, the bit length comes from
                                // GetLengthOfData and the type object is kept through
                                // ProcessSimpleDataType.
                                tempLen = GetLengthOfData(recitem, tempProcDataItem, tempString);
                                tempProcDataItem.SimpleDataType = ProcessSimpleDataType(recitem.SimpleDatatype, portNum);
                            }
                            else if (recitem.DatatypeRef != null)
                            {
                                string temp = recitem.DatatypeRef.DatatypeId;
                                tempProcDataItem.DataTypeRef = temp;
                                //find the itsType
                                foreach (var temp1 in TheModel.IOLDevInfos[portNum].IoddData.DataTypes)
                                {
                                    if (temp1.Id.Equals(temp))
                                    {
                                        tempString = temp1.Type;
                                        tempLen = (ushort)temp1.BitLen;
                                        break;
                                    }
                                }
                            }

                            tempProcDataItem.SimpleTypeName = tempString;
                            tempProcDataItem.LengthOfDataInBits = tempLen;
                            TheProcessData.Items.Add(tempProcDataItem);
                        }

                        // Stored only after every record item has been added, so a partly built
                        // layout is never assigned.
                        TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams = TheProcessData;
                    }
                    else if (tempColl.Datatype.GetType().Name.Contains("BooleanT"))
                    {
                        //Boolean
                        ProcessDataItemCls tempProcDataItem = new ProcessDataItemCls();
                        // A boolean output becomes one item named after the process data itself.
                        // It sits at offset 0, is 1 bit long, and has bounds 0 and 1.
                        tempProcDataItem.Name = TheModel.IOLDevInfos[portNum].IoddData.TextStrs[tempColl.Name.TextId];
                        tempProcDataItem.SubIndex = 0;
                        tempProcDataItem.BitOffset = 0;
                        tempProcDataItem.SimpleTypeName = tempColl.Datatype.GetType().Name;
                        tempProcDataItem.LengthOfDataInBits = 1;
                        tempProcDataItem.UpperBound = 1;
                        tempProcDataItem.LowerBound = 0;
                        TheProcessData.Items.Add(tempProcDataItem);


                        TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams = TheProcessData;
                    }

                }
                else
                {
                    // Without an inline type the output uses a type reference, which is resolved
                    // here. Only a resolved record type is stored.
                    var temp1 = FindIODDDataType(tempColl.DatatypeRef.DatatypeId, portNum);

                    if (temp1.Type.Contains("RecordT"))
                    {
                        foreach (var recitem in temp1.RecordItems)
                        {
                            ProcessDataItemCls tempProcDataItem = new ProcessDataItemCls();
                            tempProcDataItem.Name = recitem.Name;
                            tempProcDataItem.SubIndex = recitem.SubIndex;
                            // Offsets from the resolved type are narrowed to ushort to fit
                            // ProcessDataItemCls.
                            tempProcDataItem.BitOffset = (ushort)recitem.BitOffset;
                            string tempString = string.Empty;
                            ushort tempLen = 0;
                            if (recitem.SimpleType != null)
                            {
                                tempString = recitem.SimpleType.Type;
                                tempLen = (ushort)recitem.SimpleType.BitLen;
                                tempProcDataItem.SimpleDataType = recitem.SimpleType;
                            }
                            else if (recitem.DataTypeRef != null)
                            {
                                string temp = recitem.DataTypeRef;
                                tempProcDataItem.DataTypeRef = temp;
                                //find the itsType
                                foreach (var temp2 in TheModel.IOLDevInfos[portNum].IoddData.DataTypes)
                                {
                                    if (temp2.Id.Equals(temp))
                                    {
                                        tempString = temp2.Type;
                                        tempLen = (ushort)temp2.BitLen;
                                        break;
                                    }
                                }
                            }

                            tempProcDataItem.SimpleTypeName = tempString;
                            tempProcDataItem.LengthOfDataInBits = tempLen;
                            TheProcessData.Items.Add(tempProcDataItem);
                        }

                        TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams = TheProcessData;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the input process data layout and stores it in DevData.ProcessDataINParams.
        /// Inline and referenced types are both first turned into an IODD_DataType, and its
        /// RecordItems are then walked the same way. Item types with no branch below are gathered,
        /// then reported once to the user and to Sentry.
        /// </summary>
        private void GetProcessDataIN(int portNum)
        {
            ProcessDataCls TheProcessData = new ProcessDataCls();
            TheProcessData.UsesStdVar = false;
            int tempIdx = 0;
            // Collects the names of unhandled item types, each at most once, for the single report
            // after the loop.
            List<String> NotSupportedDataTypes = new List<string>();
            int LineNum = 0;
            //figure which idx to use since the Instances are not in the 'correct' order
            tempIdx = GetProcessDataIndex(portNum);

            var tempColl = TheModel.IOLDevInfos[portNum].IODDFILE.ProfileBody.DeviceFunction.ProcessDataCollection
                .ProcessData[tempIdx].ProcessDataIn;
            if (tempColl != null)
            {
                IODD_DataType itsType = null;
                if (tempColl.Datatype != null)
                {
                    itsType = ProcessIODDFileDatatype(tempColl.Datatype, portNum);
                }
                else
                {
                    itsType = FindIODDDataType(tempColl.DatatypeRef.DatatypeId, portNum);
                }

                // The field length is the resolved type's BitLen, unlike the output side, which
                // uses the declared BitLength.
                TheProcessData.BitLenOfField = (ushort)itsType.BitLen;
                foreach (var recitem in itsType.RecordItems)
                {
                    ProcessDataItemCls tempProcDataItem = new ProcessDataItemCls();
                    tempProcDataItem.Name = recitem.Name;
                    tempProcDataItem.SubIndex = recitem.SubIndex;
                    tempProcDataItem.BitOffset = (ushort)recitem.BitOffset;
                    ushort tempLen = 0;
                    if (recitem.SimpleType != null)
                    {
                        string tempSimpleType = recitem.SimpleType.Type;
                        tempProcDataItem.SimpleTypeName = tempSimpleType;
                        // UIntegerT must be tested before IntegerT, because "UIntegerT" also
                        // contains "IntegerT" and would otherwise fall into the signed branch.
                        if (tempSimpleType.Contains("UIntegerT"))
                        {
                            tempLen = (ushort)recitem.SimpleType.BitLen;
                            // Each value range overwrites the bounds, so the last listed range is
                            // the one kept. For ranges 0..10 then 20..30, the bounds end as 20 and
                            // 30. With no ranges, the bounds keep their defaults.
                            foreach (var valRange in recitem.SimpleType.ValueRanges)
                            {
                                tempProcDataItem.UpperBound = Int64.Parse(valRange.Upper);
                                tempProcDataItem.LowerBound = Int64.Parse(valRange.Lower);
                            }
                        }
                        else if (tempSimpleType.Contains("IntegerT"))
                        {
                            tempLen = (ushort)recitem.SimpleType.BitLen;
                            foreach (var valRange in recitem.SimpleType.ValueRanges)
                            {
                                tempProcDataItem.UpperBound = Int64.Parse(valRange.Upper);
                                tempProcDataItem.LowerBound = Int64.Parse(valRange.Lower);
                            }
                        }
                        else if (tempSimpleType.Contains("BooleanT"))
                        {
                            // Booleans are given 1 bit whatever BitLen the type states.
                            tempLen = 1;
                        }
                        else if (tempSimpleType.Contains("Float32T"))
                        {
                            tempLen = (ushort)recitem.SimpleType.BitLen;
                            foreach (var valRange in recitem.SimpleType.ValueRanges)
                            {
                                // Float bounds such as 0.5 or 1E+10 are parsed as numbers and
                                // cut to whole ones, as the bounds are whole numbers.
                                tempProcDataItem.UpperBound = (long)Double.Parse(valRange.Upper);
                                tempProcDataItem.LowerBound = (long)Double.Parse(valRange.Lower);
                            }
                        }
                        else
                        {
                            // An unhandled type still gets an item with its type name and length
                            // 0. LineNum keeps the value from the last such item.
                            LineNum = LineNumber();
                            // Duplicates are skipped, so three items of the same unhandled type
                            // add one entry.
                            if (!NotSupportedDataTypes.Contains(tempSimpleType))
                            {
                                NotSupportedDataTypes.Add(tempSimpleType);
                            }
                        }
                    }
                    else if (recitem.DataTypeRef != null)
                    {
                        // A referenced item type takes its name and length from the resolved type.
                        IODD_DataType itsTypeRef = FindIODDDataType(recitem.DataTypeRef, portNum);
                        tempProcDataItem.SimpleTypeName = itsTypeRef.Type;
                        tempLen = (ushort)itsTypeRef.BitLen;
                        if (itsTypeRef.ValueRanges != null)
                        {
                            // Only the first value range is used, and an empty list gives bounds
                            // of 0. If ValueRanges is null, the bounds are left untouched.
                            tempProcDataItem.UpperBound =
                                itsTypeRef.ValueRanges.Count > 0 ? Int64.Parse(itsTypeRef.ValueRanges[0].Upper) : 0;
                            tempProcDataItem.LowerBound =
                                itsTypeRef.ValueRanges.Count > 0 ? Int64.Parse(itsTypeRef.ValueRanges[0].Lower) : 0;
                        }
                    }

                    tempProcDataItem.LengthOfDataInBits = tempLen;
                    TheProcessData.Items.Add(tempProcDataItem);
                }

                // Sends one message box and one report per call, covering all unhandled types
                // together.
                if (NotSupportedDataTypes.Count > 0)
                {
                    string DataTypesNotSupported = "";
                    Dictionary<string,string> extraData = new Dictionary<string,string>();
                    extraData.Add("Username", Environment.UserName);
                    extraData.Add("Device", ProductName);
                    string logging = "Data type not supported! Function: GetProcessDataIN() - Add case for unhandled data type(s) around line number: " + LineNum.ToString();
                    for (int i = 0; i < NotSupportedDataTypes.Count; i++)
                    {
                        DataTypesNotSupported = DataTypesNotSupported + NotSupportedDataTypes[i] + "\n";
                        // Keys run "Data Type", "Data Type 2", "Data Type 3" and so on. With
                        // unhandled types A and B, extraData holds A under "Data Type" and B under
                        // "Data Type 2".
                        string dataTypeKey = i == 0 ? "Data Type" : "Data Type " + (i + 1).ToString();
                        extraData.Add(dataTypeKey, NotSupportedDataTypes[i]);
                    }
                    MessageBox.Show(
                        "Some data may not be displayed correctly due to the following data type(s) not being supported:\n" +
                        DataTypesNotSupported, "Data Type(s) Not Supported", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    // The report text is prefixed with "Prod " and sent together with the user
                    // name, the device name and the type entries.
                    Utils.SendSentryMessage(extraData, "Prod " + logging);
                }

                // The layout is stored even when unhandled types were found, so those items carry
                // length 0.
                TheModel.IOLDevInfos[portNum].DevData.ProcessDataINParams = TheProcessData;
            }
        }
    }
}
