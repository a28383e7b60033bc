using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// One row of a port's parameter grid. EditType picks the editor: a list of single values,
    /// a range, text, or a command button.
    /// </summary>
    public class ParamDisplayRow
    {
        public string ColName { get; set; } = "";
        public string Value { get; set; } = "";
        public bool IsValueChanged { get; set; }
        public string VarName { get; set; } = "";
        public int VarIndex { get; set; }
        public int VarSubindex { get; set; }
        public string RW { get; set; } = "";
        public string EditType { get; set; } = "";
        public List<string> SingleValDispText { get; set; } = new List<string>();
        public List<string> SingleValValues { get; set; } = new List<string>();
        public List<string> LowVals { get; set; } = new List<string>();
        public List<string> HighVals { get; set; } = new List<string>();
        public string ExecutableCommand { get; set; } = "";
        public string Gradient { get; set; } = "1";
        public string Payload { get; set; } = "";
        public string Unit { get; set; } = "";

        public ParamDisplayRow()
        {
        }

        /// <summary>
        /// A copy whose lists are new lists, so changing the copy leaves this row as it is.
        /// </summary>
        public ParamDisplayRow CopyRow()
        {
            ParamDisplayRow copy = (ParamDisplayRow)MemberwiseClone();
            copy.SingleValDispText = new List<string>(SingleValDispText);
            copy.SingleValValues = new List<string>(SingleValValues);
            copy.LowVals = new List<string>(LowVals);
            copy.HighVals = new List<string>(HighVals);
            return copy;
        }
    }

    /// <summary>
    /// One item of the process data in, with where it sits in the master's registers.
    /// </summary>
    public class ProcessDataINDispRow
    {
        public string ProcDataINText { get; set; } = "";
        public string ProcDataINVal { get; set; } = "";
        public string ModbusAddr { get; set; } = "";
        public string BitLen { get; set; } = "";
        public string BitStart { get; set; } = "";

        public ProcessDataINDispRow()
        {
        }
    }

    /// <summary>
    /// One item of the process data out; ProcDataOUTVal is edited per EditType.
    /// </summary>
    public class ProcessDataOUTDispRow
    {
        public string ProcDataOUTText { get; set; } = "";
        public string ProcDataOUTVal { get; set; } = "";
        public string ModbusAddr { get; set; } = "";
        public string BitLen { get; set; } = "";
        public string BitStart { get; set; } = "";
        public string EditType { get; set; } = "";
        public List<string> SingleValDispText { get; set; } = new List<string>();
        public List<string> SingleValValues { get; set; } = new List<string>();
        public List<string> LowVals { get; set; } = new List<string>();
        public List<string> HighVals { get; set; } = new List<string>();

        public ProcessDataOUTDispRow()
        {
        }
    }
}
