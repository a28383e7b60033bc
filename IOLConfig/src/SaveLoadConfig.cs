using System;
using System.Collections.Generic;
using LiquidTechnologies.XmlObjects;
using LiquidTechnologies.XmlObjects.Attribution;

namespace LiquidXmlObjects.SaveLoadConfig.Tns
{
	#region Global Element Content Holders
	/// <summary>
	/// Schema definition of element 'IOLConfig'
	/// </summary>
	[LxSimpleElementDefinition("IOLConfig", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Root)]
	public class IOLConfigElm : LxBase
	{
		#region Local Element Content Holders
		/// <summary>
		/// Schema definition of element 'DeviceConfig'
		/// </summary>
		[LxSimpleElementDefinition("DeviceConfig", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class DeviceConfigElm : LxBase
		{
			#region Local Element Content Holders
			/// <summary>
			/// Schema definition of element 'FirmwareID'
			/// </summary>
			[LxSimpleElementDefinition("FirmwareID", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
			public class FirmwareIDElm : LxBase
			{
				/// <summary>
				/// The firmware part number of the master the file was saved from.
				/// </summary>
				public FirmwareIDElm()
				{
				}

				/// <summary>
				/// Gets or sets the required value attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("value", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int Value1 { get; set; }
			}

			/// <summary>
			/// Schema definition of element 'FirmwareVersion'
			/// </summary>
			[LxSimpleElementDefinition("FirmwareVersion", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
			public class FirmwareVersionElm : LxBase
			{
				/// <summary>
				/// The firmware version of the master the file was saved from.
				/// </summary>
				public FirmwareVersionElm()
				{
				}

				/// <summary>
				/// Gets or sets the required value attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("value", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int Value1 { get; set; }
			}

			#endregion

			/// <summary>
			/// The master the file was saved from.
			/// </summary>
			public DeviceConfigElm()
			{
			}

			private FirmwareIDElm _FirmwareID = new FirmwareIDElm();

			/// <summary>
			/// Gets or sets the required FirmwareID element
			/// </summary>
			[LxElementCt(0, "FirmwareID", "", MinOccurs = 1, MaxOccurs = 1)]
			public FirmwareIDElm FirmwareID
			{
				get{ return this._FirmwareID; }
				set{  this._FirmwareID = value; }
			}
			private FirmwareVersionElm _FirmwareVersion = new FirmwareVersionElm();

			/// <summary>
			/// Gets or sets the required FirmwareVersion element
			/// </summary>
			[LxElementCt(1, "FirmwareVersion", "", MinOccurs = 1, MaxOccurs = 1)]
			public FirmwareVersionElm FirmwareVersion
			{
				get{ return this._FirmwareVersion; }
				set{  this._FirmwareVersion = value; }
			}
		}

		/// <summary>
		/// Schema definition of element 'SaveFlags'
		/// </summary>
		[LxSimpleElementDefinition("SaveFlags", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class SaveFlagsElm : LxBase
		{
			/// <summary>
			/// Which sections the file holds.
			/// </summary>
			public SaveFlagsElm()
			{
			}

			/// <summary>
			/// Gets or sets the required savePortSetup attribute (schema definition of type 'boolean')
			/// </summary>
			[LxAttribute("savePortSetup", "", LxValueType.Value, XsdType.Boolean, Required = true)]
			public bool SavePortSetup { get; set; }
			/// <summary>
			/// Gets or sets the required saveParameters attribute (schema definition of type 'boolean')
			/// </summary>
			[LxAttribute("saveParameters", "", LxValueType.Value, XsdType.Boolean, Required = true)]
			public bool SaveParameters { get; set; }
		}

		/// <summary>
		/// Schema definition of element 'PortSetup'
		/// </summary>
		[LxSimpleElementDefinition("PortSetup", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class PortSetupElm : LxBase
		{
			#region Local Element Content Holders
			/// <summary>
			/// Schema definition of element 'Port'
			/// </summary>
			[LxSimpleElementDefinition("Port", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
			public class PortElm : LxBase
			{
				/// <summary>
				/// The setup of one port; the numbers are indexes into the program's option lists.
				/// </summary>
				public PortElm()
				{
				}

				/// <summary>
				/// Gets or sets the required portNumber attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("portNumber", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int PortNumber { get; set; }
				/// <summary>
				/// Gets or sets the required mode attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("mode", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int Mode { get; set; }
				/// <summary>
				/// Gets or sets the required cycleTime attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("cycleTime", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int CycleTime { get; set; }
				/// <summary>
				/// Gets or sets the required vendorID attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("vendorID", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int VendorID { get; set; }
				/// <summary>
				/// Gets or sets the required deviceID attribute (schema definition of type 'unsignedInt')
				/// </summary>
				[LxAttribute("deviceID", "", LxValueType.Value, XsdType.UnsignedInt, Required = true)]
				public uint DeviceID { get; set; }
				/// <summary>
				/// Gets or sets the required validationBackup attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("validationBackup", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int ValidationBackup { get; set; }
				/// <summary>
				/// Gets or sets the required d1InputType attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("d1InputType", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int D1InputType { get; set; }
				/// <summary>
				/// Gets or sets the required d1OutputType attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("d1OutputType", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int D1OutputType { get; set; }
				/// <summary>
				/// Gets or sets the required d1TriggerOutput attribute (schema definition of type 'boolean')
				/// </summary>
				[LxAttribute("d1TriggerOutput", "", LxValueType.Value, XsdType.Boolean, Required = true)]
				public bool D1TriggerOutput { get; set; }
				/// <summary>
				/// Gets or sets the required d1InvertInput attribute (schema definition of type 'boolean')
				/// </summary>
				[LxAttribute("d1InvertInput", "", LxValueType.Value, XsdType.Boolean, Required = true)]
				public bool D1InvertInput { get; set; }
				/// <summary>
				/// Gets or sets the required d1DiagMode attribute (schema definition of type 'boolean')
				/// </summary>
				[LxAttribute("d1DiagMode", "", LxValueType.Value, XsdType.Boolean, Required = true)]
				public bool D1DiagMode { get; set; }
				/// <summary>
				/// Gets or sets the required d2IOBehavior attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("d2IOBehavior", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int D2IOBehavior { get; set; }
				/// <summary>
				/// Gets or sets the required d2TriggerOutput attribute (schema definition of type 'boolean')
				/// </summary>
				[LxAttribute("d2TriggerOutput", "", LxValueType.Value, XsdType.Boolean, Required = true)]
				public bool D2TriggerOutput { get; set; }
				/// <summary>
				/// Gets or sets the required d2InputType attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("d2InputType", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int D2InputType { get; set; }
			}

			#endregion

			/// <summary>
			/// The port setup, one entry per port in port order.
			/// </summary>
			public PortSetupElm()
			{
			}

			private System.Collections.Generic.List<PortElm> _Ports = new System.Collections.Generic.List<PortElm>();

			/// <summary>
			/// The list of zero or more Port items.
			/// </summary>
			[LxElementCt(0, "Port", "", MinOccurs = 0, MaxOccurs = int.MaxValue)]
			public System.Collections.Generic.List<PortElm> Ports
			{
				get{ return this._Ports; }
			}
		}

		/// <summary>
		/// Schema definition of element 'Parameters'
		/// </summary>
		[LxSimpleElementDefinition("Parameters", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
		public class ParametersElm : LxBase
		{
			#region Local Element Content Holders
			/// <summary>
			/// Schema definition of element 'PortParameters'
			/// </summary>
			[LxSimpleElementDefinition("PortParameters", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
			public class PortParametersElm : LxBase
			{
				#region Local Element Content Holders
				/// <summary>
				/// Schema definition of element 'Parameter'
				/// </summary>
				[LxSimpleElementDefinition("Parameter", "", LiquidTechnologies.XmlObjects.Attribution.ElementScopeType.Global)]
				public class ParameterElm : LxBase
				{
					/// <summary>
					/// One parameter: the row's command name and its value.
					/// </summary>
					public ParameterElm()
					{
					}

					/// <summary>
					/// Gets or sets the required name attribute (schema definition of type 'string')
					/// </summary>
					[LxAttribute("name", "", LxValueType.Value, XsdType.String, Required = true)]
					public string Name { get; set; }
					/// <summary>
					/// Gets or sets the required value attribute (schema definition of type 'string')
					/// </summary>
					[LxAttribute("value", "", LxValueType.Value, XsdType.String, Required = true)]
					public string Value1 { get; set; }
				}

				#endregion

				/// <summary>
				/// The parameters saved for the device on one port.
				/// </summary>
				public PortParametersElm()
				{
				}

				/// <summary>
				/// Gets or sets the required deviceID attribute (schema definition of type 'unsignedInt')
				/// </summary>
				[LxAttribute("deviceID", "", LxValueType.Value, XsdType.UnsignedInt, Required = true)]
				public uint DeviceID { get; set; }
				/// <summary>
				/// Gets or sets the required portNumber attribute (schema definition of type 'int')
				/// </summary>
				[LxAttribute("portNumber", "", LxValueType.Value, XsdType.Integer, Required = true)]
				public int PortNumber { get; set; }
				private System.Collections.Generic.List<ParameterElm> _Parameters = new System.Collections.Generic.List<ParameterElm>();

				/// <summary>
				/// The list of zero or more Parameter items.
				/// </summary>
				[LxElementCt(0, "Parameter", "", MinOccurs = 0, MaxOccurs = int.MaxValue)]
				public System.Collections.Generic.List<ParameterElm> Parameters
				{
					get{ return this._Parameters; }
				}
			}

			#endregion

			/// <summary>
			/// The saved parameters, one entry per port in port order.
			/// </summary>
			public ParametersElm()
			{
			}

			private System.Collections.Generic.List<PortParametersElm> _PortParameters = new System.Collections.Generic.List<PortParametersElm>();

			/// <summary>
			/// The list of zero or more PortParameters items.
			/// </summary>
			[LxElementCt(0, "PortParameters", "", MinOccurs = 0, MaxOccurs = int.MaxValue)]
			public System.Collections.Generic.List<PortParametersElm> PortParameters
			{
				get{ return this._PortParameters; }
			}
		}

		#endregion

		/// <summary>
		/// A saved configuration of an IO-Link master: its port setup and its devices' parameters.
		/// </summary>
		public IOLConfigElm()
		{
		}

		private string _Copyright;

		/// <summary>
		/// Gets or sets the required Copyright element
		/// </summary>
		[LxElementCt(0, "Copyright", "", MinOccurs = 1, MaxOccurs = 1)]
		public string Copyright
		{
			get{ return this._Copyright; }
			set{  this._Copyright = value; }
		}
		private string _Filename;

		/// <summary>
		/// Gets or sets the required Filename element
		/// </summary>
		[LxElementCt(1, "Filename", "", MinOccurs = 1, MaxOccurs = 1)]
		public string Filename
		{
			get{ return this._Filename; }
			set{  this._Filename = value; }
		}
		private string _Revision;

		/// <summary>
		/// Gets or sets the required Revision element
		/// </summary>
		[LxElementCt(2, "Revision", "", MinOccurs = 1, MaxOccurs = 1)]
		public string Revision
		{
			get{ return this._Revision; }
			set{  this._Revision = value; }
		}
		private string _Author;

		/// <summary>
		/// Gets or sets the required Author element
		/// </summary>
		[LxElementCt(3, "Author", "", MinOccurs = 1, MaxOccurs = 1)]
		public string Author
		{
			get{ return this._Author; }
			set{  this._Author = value; }
		}
		private LxDateTime _Timestamp;

		/// <summary>
		/// Gets or sets the required Timestamp element
		/// </summary>
		[LxElementCt(4, "Timestamp", "", MinOccurs = 1, MaxOccurs = 1)]
		public LxDateTime Timestamp
		{
			get{ return this._Timestamp; }
			set{  this._Timestamp = value; }
		}
		private DeviceConfigElm _DeviceConfig = new DeviceConfigElm();

		/// <summary>
		/// Gets or sets the required DeviceConfig element
		/// </summary>
		[LxElementCt(5, "DeviceConfig", "", MinOccurs = 1, MaxOccurs = 1)]
		public DeviceConfigElm DeviceConfig
		{
			get{ return this._DeviceConfig; }
			set{  this._DeviceConfig = value; }
		}
		private SaveFlagsElm _SaveFlags = new SaveFlagsElm();

		/// <summary>
		/// Gets or sets the required SaveFlags element
		/// </summary>
		[LxElementCt(6, "SaveFlags", "", MinOccurs = 1, MaxOccurs = 1)]
		public SaveFlagsElm SaveFlags
		{
			get{ return this._SaveFlags; }
			set{  this._SaveFlags = value; }
		}
		private PortSetupElm _PortSetup = new PortSetupElm();

		/// <summary>
		/// Gets or sets the required PortSetup element
		/// </summary>
		[LxElementCt(7, "PortSetup", "", MinOccurs = 1, MaxOccurs = 1)]
		public PortSetupElm PortSetup
		{
			get{ return this._PortSetup; }
			set{  this._PortSetup = value; }
		}
		private ParametersElm _Parameters = new ParametersElm();

		/// <summary>
		/// Gets or sets the required Parameters element
		/// </summary>
		[LxElementCt(8, "Parameters", "", MinOccurs = 1, MaxOccurs = 1)]
		public ParametersElm Parameters
		{
			get{ return this._Parameters; }
			set{  this._Parameters = value; }
		}
	}
	#endregion
}
