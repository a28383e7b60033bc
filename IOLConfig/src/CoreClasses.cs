using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Schema;
using System.Threading;
using System.Windows;
//IODD
using LiquidTechnologies.XmlObjects;
//IODD
using LiquidXmlObjectsIODD113.Iodd;
//IODD Standard Definitions
using LiquidXmlObjIODDStdDefs113.Iodd;
using System.Globalization;
using System.Text.RegularExpressions;
using CommsLib;
using Sentry;
using Sentry.Protocol;

namespace IOLConfig
{

    public class FeatureData
    {
        public SuppAccessLock SupportedAccessLocks = new SuppAccessLock();
        /// <summary>
        /// True if the device supports the DataStorage "manual download" features
        /// </summary>
        public bool DataStorage { get; set; }

        /// <summary>
        /// True if the device's variable definitions specify a fixed length.
        /// </summary>
        public bool BlockParam { get; set; }
        /// <summary>
        /// List of data that detail profile support and characteristics.  First entry details number of ChannelGroups, second is seg chars 1, third is seg chars 2, fourth and fifth are reserved.
        /// <para>Format:  Bit 15 â„ Bit 0</para>
        /// <para>bit 15 to 8:  Channel groups.</para>
        /// <para>bits 7 to 0:  seg chars for each channel group, 2 bits per group, two least significant bits are for ChannelGroup 1.</para>
        /// <para>segmented within seg chars:  0:  NA, 1: Only segment, 2: Only singular, 3: Both segmented and singular.</para>
        /// </summary>
        public ushort[] ProfChar { get; set; }
    }

    public class MenuData
    {
        public List<MenuItem> MenuItems = new List<MenuItem>(); //all menus including MAINT menu
        public MenuSet MaintMenuSet = new MenuSet();            //containing ID references to identification, param, and observation menu used by the MAINT menu
    }

    public class MenuItem
    {
        public string Id { get; set; }  //xml:id of the ImplicitMenu
        public string Name { get; set; }//text value of the name element
        public List<VarRefmnu> VarRefs { get; set; }
        public List<RecordRefmnu> RecordRefs { get; set; }
        public List<MenuRefmnu> MenuRefs { get; set; }

        public MenuItem()
        {
            VarRefs = new List<VarRefmnu>();
            RecordRefs = new List<RecordRefmnu>();
            MenuRefs = new List<MenuRefmnu>();
        }
    }

    public class VarRefmnu
    {
        public string VariableID { get; set; }      //XMLID for the variable
        public string ValueRef { get; set; }        //ID of the valueRange or singleValue object referenced by this variable ref, if one isnt used this is likely a PassThrough
        public bool HasButton { get; set; }         //is a button expected for this varRef? 
        public bool IsCustom { get; set; } = false;   //if true, the decode and encode functions for this item are custom defined by the user

        public VarRefmnu() { }
    }

    public class RecordRefmnu
    {
        public string ID { get; set; }//ID for the record item
        public string ValueRef { get; set; }//ID of the valueRange or singleValue object referenced by this variable ref, if one isnt used this is likely a PassThrough
        public ushort Subindex { get; set; }//array index to use when reading/writing variables
        public bool HasButton { get; set; } //is a button expected for this varRef?
        public string UnitCode { get; set; } = null; //incoming unit code for processing gradient/offset. gradient ID should already be considered by this point, because any unit substitutions should have been processed already.  the tag to search here will have a default value				
        public string Gradient { get; set; } = null; //gradient will either come from the unitCode or valuegradient or null.			
        public bool IsCustom { get; set; } = false; //if true, the decode and encode functions for this item are custom defined by the user

        public RecordRefmnu() { }
    }

    public class MenuRefmnu
    {
        public string ID { get; set; } //XMLID for the menu
        public Condition Cond { get; set; } = null; //condition to specifyy when to show this menu, could be null.

        public MenuRefmnu() { }
    }

    public class MenuSet
    {
        //IDs for the existing menus in the Data class.
        public string IdentMenu { get; set; }
        public string ParamMenu { get; set; }
        public string ObservMenu { get; set; }
        public string DiagMenu { get; set; }

        public MenuSet() { }
    }
    public class StdVar
    {
        public string ID { get; set; }    //XMLID element for the variable
        public byte FixedLenRestrict { get; set; } //bit length to restrict the variable to due to fixed length being in the variable definition
        public bool ExcludeFromDS { get; set; } = false; //exclude from datastorage
        public string DefaultVal { get; set; }   //default value of the variable, A precompiled hex value for the data type of that variable id
        public List<StdRecItem> StdRecords { get; set; } = new List<StdRecItem>();    //Records and associated variable accesses
        public List<StdSingleValRef> StdSingleValRefs { get; set; }
        public List<SingleValue> SingleValues { get; set; }
        public List<ValueRange> ValueRanges { get; set; }

        public StdVar()
        {
            StdRecords = new List<StdRecItem>();
            StdSingleValRefs = new List<StdSingleValRef>();
            SingleValues = new List<SingleValue>();
            ValueRanges = new List<ValueRange>();
        }
    }

    public class StdRecItem
    {
        public ushort SubIndex { get; set; }    //Subindex to access. Used when performing Get/Set commands
        public string DefaultVal { get; set; }   //DefaultValue of this record item
        public List<SingleValue> SingleValues { get; set; }   //SingleValues of this record item

        public StdRecItem() { }
    }

    public class StdSingleValRef
    {
        public bool Display { get; set; } = false;  //This is false for any "Pass Through" types
        public string Val { get; set; } //Precompiled raw byte value

        public StdSingleValRef() { Display = false; }
    }

    public class SingleValue
    {
        public bool Display { get; set; } = false;    //This is false for any "Pass Through" types
        public string Name { get; set; } //Name or description of the enumeration
        public string Val { get; set; } //Value tied to that enumeration

        public SingleValue() { Display = false; }
    }

    public class ValueRange
    {
        public string Name { get; set; } //name of the value range
        public string Upper { get; set; } //precompiled raw byte string for upper limit of the value range
        public string Lower { get; set; } //precompiled raw byte string for the lower limit of the value range
    }

    public class VarData
    {
        public List<StdVar> StdVars { get; set; }
        public List<UserVar> Vars { get; set; }
        /// <summary>
        /// Stays null unless a direct parameter overlay is loaded, so callers must check for null.
        /// </summary>
        public DirParamOverly Overlay { get; set; } //ID,100

        public VarData()
        {
            StdVars = new List<StdVar>();
            Vars = new List<UserVar>();
            Overlay = null;
        }
    }

    public class DirParamOverly
    {
        public string ID { get; set; }    //ID element for the variable
        public string Name { get; set; } //Name of the variable
        public string Description { get; set; } //description of the variable, often used as a display element in tables.
        public ushort Index { get; set; }   // Index for the variable to be accessed over IOLink
        public string DefaultVal { get; set; }   //Current value of the variable, A precompiled hex value for the data type of that variable id
        public bool ExcludeFromDS { get; set; } = false; //exclude from datastorage
        public string ReadWrite { get; set; }
        public List<RecordItemInfo> Records { get; set; }    //Records and associated variable accesses
        public IODD_DataType DType { get; set; } //datatype 
        public string DataTypeRef { get; set; } = null; //if this direct param variable has coded types, ref that id here
        public DirParamOverly() { Records = new List<RecordItemInfo>(); }
    }
    public class UserVar
    {
        public string ID { get; set; }    //ID element for the variable
        public string Name { get; set; } //Name of the variable
        public string Description { get; set; } //description of the variable, often used as a display element in tables.
        public ushort Index { get; set; }   // Index for the variable to be accessed over IOLink
        public int bitLength { get; set; }
        public string DefaultVal { get; set; } //	Default Value for the variable. Basically just hex representation of the data type associated with the variable, converted to a string.
        public bool ExcludeFromDS { get; set; } = false; //exclude from datastorage
        public string ReadWrite { get; set; }            //Read/Write Access
        public List<RecordItemInfo> Records { get; set; }    //Records and associated variable accesses
        public IODD_DataType DType { get; set; } //datatype 
        public string DataTypeRef { get; set; } = null; //if this variable has coded types, ref that id here
        public List<byte> CurVal { get; set; } //Temporary storage for reading and writing to the device over IO-Link
        public UserVar()
        {
            Records = new List<RecordItemInfo>();
			// -1 marks a variable with no bit length, so readers must check for it before using
			// the value as a width.
			bitLength = -1; //flag specifier for no bitLength 
            CurVal = new List<byte>();
        }
    }

    public class RecordItemInfo
    {
        public ushort SubIndex { get; set; }    //Subindex to access. Used when performing Get/Set commands
        public string DefaultVal { get; set; }   //DefaultValue of this record item
        public bool ModifiesOtherVars { get; set; } = false;   //May modify other variables when written to.
        public bool ExcludedFromDS { get; set; } = false;          //Excluded from DataStorage for "Download from Keymobile"
        public string ReadWrite { get; set; }            //Read/Write Access
        public RecordItemInfo() { }
    }

    public partial class ProgressWin : Window
    {
        public ProgressWin()
        {
            InitializeComponent();
        }
    }

    public class Utils
    {
        private static Model currentModel;
        private static List<string> errorList;
        public static Comms _commsInterface;
        public const string MsgPreFix = "Prod ";
        private const ushort SEED = 0xFFFF;
        private const ushort POLY = 0xA001;

        /// <summary>
        /// Generate a message to the Sentry.io tracking/alerting service
        /// </summary>
        /// <param name="tags">List of key/value pairs to send</param>
        /// <param name="msg">Error message</param>
        public static void SendSentryMessage(Dictionary<string, string> tags, string msg)
        {
            var sentryEvent = new SentryEvent
            {
                Message = msg,
            };
            sentryEvent.SetTags(tags);
            // Load outcomes are sent at Info level, so they are recorded as events rather than
            // errors.
            sentryEvent.Level = SentryLevel.Info;
            SentrySdk.CaptureEvent(sentryEvent);
        }

        /// <summary>
        /// Serializes the passed in path (filepath) that has already passed validation to a IODeviceElm object.
        /// </summary>
        /// <param name="path"></param> the filepath
        /// <param name="TheModel"></param> the current model object
        public static void SerializeIODDFile(string path, Model TheModel)
        {
            // Stores the model in the static field that the validation handlers use. Callers on
            // different models must not overlap.
            currentModel = TheModel;
            LxSerializer<IODeviceElm> iodd = new LxSerializer<IODeviceElm>();
            currentModel.IODDFILE = iodd.Deserialize(path);
        }

        /// <summary>
        /// Serializes passed in IODD Standard Definitions xml file to a IODDStandardDefinitionsElm object
        /// </summary>
        /// <param name="path">Path of the standard definitions file</param>
        /// <param name="TheModel">current model</param>
        public static void SerializeStdDefs(string path, Model TheModel)
        {
            currentModel = TheModel;
            LxSerializer<IODDStandardDefinitionsElm> iodd = new LxSerializer<IODDStandardDefinitionsElm>();
            currentModel.StdDefFile = iodd.Deserialize(path);
        }

        public static void SerializeStdUnitDefs(string path, Model TheModel)
        {
            currentModel = TheModel;
            LxSerializer<IODDStandardUnitDefinitionsElm> iodd = new LxSerializer<IODDStandardUnitDefinitionsElm>();
            currentModel.StdUnitDefFile = iodd.Deserialize(path);
        }

        /// <summary>
        /// Success is read from the model's flag after the view model handles the event, so the
        /// handler must update IOLinkConfig.LoadSuccessful before returning.
        /// </summary>
        public static bool LoadConfigFile(string path, Model TheModel, MainViewModel mainVM)
        {
            currentModel = TheModel;
            mainVM.OnLoadConfigFile(new StringEventArgs(path));
            return currentModel.IOLinkConfig.LoadSuccessful;
        }

        /// <summary>
        /// Serializes the IOLConfig object
        /// </summary>
        /// <param name="path">Path to IOLConfig file to save</param>
        /// <param name="TheModel">Reference to current model</param>
        public static bool SaveConfigFile(string path, Model TheModel, MainViewModel mainVM)
        {
			currentModel = TheModel;
            mainVM.OnSaveConfigFile(new StringEventArgs(path));
            return currentModel.IOLinkConfig.SaveSuccessful;
        }

        
        //Builds the checksum comment tag for the given text.
        public static string GetChecksumString(string fileText, bool? removeWhitespace)
        {
            UInt16 checkSum = GenerateChecksum(fileText, removeWhitespace);
            // The hex digits carry no leading zeros, so 0x0a3f is written as <!--0xa3f-->.
            // Whatever parses this comment must accept 1 to 4 digits.
            return "<!--0x" + checkSum.ToString("X", CultureInfo.CurrentCulture).ToLowerInvariant() + "-->";
        }

        /// <summary>
        /// Computes the CRC-16 with initial value 0xFFFF and the reflected polynomial 0xA001,
        /// shifting right and consuming the least significant bit first. The result is a 16-bit
        /// value, from 0x0000 through 0xFFFF. Because the whitespace rules below depend on
        /// removeWhitespace, the writer and the checker of a file must pass the same mode, or the
        /// same text gives different checksums.
        /// </summary>
        public static UInt16 GenerateChecksum(string configString, bool? removeWhitespace)
        {
            //Do not need to wrap config string in a config tag, nor create a new xml doc.
            byte[] byteArray;
            uint Length;  //note 2.03.02 types were uint and short changed to uint and ushort respectively to resolve overflow issue
            UInt16 crc;


            // true strips every whitespace character across the whole text, including whitespace
            // inside attribute values. false hashes the text exactly as given.
            if (removeWhitespace == true)
            {
                configString = string.Join("", configString.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            else if (removeWhitespace == null)
            {
                //remove all comments first
                configString = Regex.Replace(configString, "<!--.*?-->", "", RegexOptions.Singleline);
                //and now also remove white space enclosed within quotation marks
                string[] arr = configString.Split('"');
                for (int i = 0; i < arr.Length; i += 2)
                {
                    arr[i] = string.Join("", arr[i].Split((string[])null,
                    StringSplitOptions.RemoveEmptyEntries));
                }
                // Rejoining with the quote character restores every quote the split removed, so
                // only whitespace changes.
                configString = string.Join("\"", arr);
            }

            // The hash is taken over UTF-8 bytes, not UTF-16 chars, so non-ASCII text must hash
            // the same way wherever the file is checked.
            byteArray = Encoding.UTF8.GetBytes(configString);
            Length = Convert.ToUInt32(byteArray.Length);
            // An empty string skips the loop and returns 0xFFFF.
            crc = SEED; // Initialise CRC register to all Ones

            for (int i = 0; i < Length; i++)
            {
                // crc is 16 bits and each byte is 8 bits, so the XOR always fits in UInt16. Only
                // the low byte changes.
                UInt16 temp = Convert.ToUInt16(crc ^ byteArray[i]); //Exclusive OR CRC register LSB with new byte.
                for (byte bitCount = 0; bitCount < 8; bitCount++)
                {
                    UInt16 temp2 = Convert.ToBoolean(temp & 1) ? POLY : Convert.ToUInt16(0x0000); //If CRC register LSB is a 1, then set
                    //bit 15 to a 1, otherwise set bit 15 to a zero
                    temp = Convert.ToUInt16((temp >> 1) ^ temp2); // Shift CRC register right one bit and Exc OR it with
                                                                  //0xA001.  This value is used for CRC-16 values.
                }
                crc = temp;
            }
            return crc;

        }

        /// <summary>
        /// This function used both to validate a potential IODD file before serialization and to report validation failures on save of an iodd file
        /// </summary>
        /// <param name="path">Path of the config to validate</param>
        /// <param name="TheModel">current model obj</param>
        /// <returns>returns a list of error strings</returns>
        public static List<string> ValidateIODDFile(string path, Model TheModel)
        {
            currentModel = TheModel;
            if (errorList == null)
            {
                errorList = new List<string>();
            }
            else
            {
                errorList.Clear();
            }
			
			// The valid flag is reset before validation because the handler can only set it to
			// false. Without the reset, an earlier failure would stick.
			currentModel.IODDFile_Valid = true;
            
			LiquidXmlObjectsIODD113.SchemaSetValidator ssv = new LiquidXmlObjectsIODD113.SchemaSetValidator();
			// Validation reports problems through IODDFileValidationHandler, which depends on
			// errorList and currentModel being set above first.
			ssv.Validate(path, IODDFileValidationHandler);
			
			List<string> ret = new List<string>();
			if (currentModel.IODDFile_Valid == true)
			{
				ret.Add("Success");
			}
			else
			{
				ret.Add("Fail");
			}
            ret.AddRange(errorList);
			return ret;
        }

        /// <summary>
        /// This function used both to validate a potential IODD file's StdDefs object before serialization and to report validation failures on save of an iodd file
        /// </summary>
        /// <param name="path">Path of the StdDefs XML to validate</param>
        /// <param name="TheModel">current model obj</param>
        public static bool ValidateStdDefs(string path, Model TheModel)
		{
			currentModel = TheModel;
            LiquidXmlObjIODDStdDefs113.SchemaSetValidator ssv = new LiquidXmlObjIODDStdDefs113.SchemaSetValidator();
			ssv.Validate(path, IODDStdDefsValidationHandler);
            return currentModel.IODDStdDefs_Valid;
		}
		
		
		/// <summary>
		/// Every message is shown to the user. Only Error severity throws, so warnings let
		/// deserialization continue.
		/// </summary>
		public static void XmlReaderWithErrorHandling_IODDFileErrHandler(string msg, LxErrorSeverity severity, LxErrorCode errorCode, TextLocation location, object targetObject)
		{
			MessageBox.Show(String.Format("{0}:{1}:{2} {3}", severity, errorCode, location, msg));
			if (severity == LxErrorSeverity.Error)
			{
				throw new LxSerializationException(msg, severity, errorCode, location, targetObject);
			}
		}
		
		public static void IODDFileValidationHandler(object sender, ValidationEventArgs e)
		{
            currentModel.IODDFile_Valid = false;
            errorList.Add(String.Format("{0}:{1}", e.Severity, e.Message));
        }
		
		public static void XmlReaderWithErrorHandling_IODDStdDefsErrHandler(string msg, LxErrorSeverity severity, LxErrorCode errorCode, TextLocation location, object targetObject)
        {
			MessageBox.Show(String.Format("{0}:{1}:{2} {3}", severity, errorCode, location, msg));
			if (severity == LxErrorSeverity.Error)
			{
				throw new LxSerializationException(msg, severity, errorCode, location, targetObject);
			}
        }

        public static void IODDStdDefsValidationHandler(object sender, ValidationEventArgs e)
        {
            currentModel.IODDStdDefs_Valid = false;
            MessageBox.Show(String.Format("{0}:{1}", e.Severity, e.Message));
        }

        /// <summary>
        /// Returns null if the send fails, if there is no response, or if the response is shorter
        /// than 5 bytes. Otherwise it returns the raw response list itself.
        /// </summary>
        public static List<byte> ReadGregBus(Comms commsIfc, string commPort, string baudRate, System.IO.Ports.Parity paritySel)
        {
            List<byte> returnVal = null;
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            CancellationToken ct = tokenSource.Token;
            // baudRate must parse as an integer, or int.Parse throws before any traffic is sent.
            commsIfc.ConfigureCommsWEth(Comms.TimeoutPolicy.MsgTimeout, 0, commPort, Comms.ConnectionType.Serial, 1, int.Parse(baudRate), 1000, paritySel, ct, "", 0);
            GregBusProto p = new GregBusProto(commsIfc);
            p.MessageFormat = Comms.PacketFormat.Untagged;
            p.CommandCode = 0x04; //write command
            p.DataCode = 0xA5; //register Select
            p.Data1 = 0; //arg 1 = 0
            p.Data0 = 0; //arg 2 = 0
            List<IMessage> msgs = new List<IMessage>();
            msgs.Add(p);
            if (p.Send(msgs) == true)
            {
                if (p.RXMessageBin != null)
                {
                    // Responses shorter than 5 bytes are treated as no reading.
                    if (p.RXMessageBin.Count >= 5)
                    {
                        returnVal = p.RXMessageBin; //return the response code and pdin :)
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Validation must pass before deserialization, because SerializeIODDFile assumes the file
        /// is already valid. A Sentry event is sent on both success and failure.
        /// </summary>
        public static void ReadIODDFile(string path, MainViewModel mainVM, Model model, string usbDevModel)
        {
            string sentryStatus;
            List<string> ret = ValidateIODDFile(path, model);
            //Handle return
            if (ret[0].Equals("Success"))
            {
                Utils.SerializeIODDFile(path, model);
                // The payload is "filename,directory". The receiver must split on the first comma
                // only, because the directory part may itself contain commas.
                string newVal = String.Format("{0},{1}", Path.GetFileName(path), Path.GetDirectoryName(path));
                mainVM.OnNewIODDFileRead(new StringEventArgs(newVal));
                sentryStatus = "Opened IODD file successfully";
                System.Windows.MessageBox.Show($"Opened IODD file successfully for device {model.IODDFinder.ProductIDMatchingLoadedIODD} ({model.IODDFinder.DevIDMatchingLoadedIODD})", "Load Successful", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                //Print the validation errors to the notifications window
                for (int i = 1; i < ret.Count; i++)
                {
                    MainViewModel._notes.AddLine(ret[i]);
                }
                System.Windows.MessageBox.Show($"The IODD file ({path}) is not valid.  See notifications window for specific errors.");
                sentryStatus = "Failed to open IODD file";
            }

            // Environment.UserName, the device model and the file name go to the external tracking
            // service with every load attempt.
            Dictionary<string, string> tags = new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device", usbDevModel},
                    { "IODD Filename", Path.GetFileName(path) },
                };
            SendSentryMessage(tags, sentryStatus);
        }
    }

    public class StringEventArgs : EventArgs
    {
        public string Payload;
        /// <summary>
        /// Payload defaults to an empty string, never null, when no message is given.
        /// </summary>
        public StringEventArgs(string msg = "")
        {
            Payload = msg;
        }
    }
}
