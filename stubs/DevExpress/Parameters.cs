// Stand-in for DevExpress.XtraReports.Parameters (a report engine is not rebuilt here): a report
// parameter with its name, type and value, and the report's list of them.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; } = "";
        public Type Type { get; set; } = typeof(string);
        public object Value { get; set; }
    }

    public class ParameterCollection
    {
        private readonly List<Parameter> items = new List<Parameter>();

        public int Count => items.Count;

        public Parameter this[int index] => items[index];

        public void Add(Parameter parameter) => items.Add(parameter);

        internal IEnumerable<Parameter> All => items;
    }
}
