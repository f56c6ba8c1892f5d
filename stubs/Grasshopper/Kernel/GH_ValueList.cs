// Stand-in for the Grasshopper SDK: the value list. Its output is the value of each selected item's
// expression: quoted text gives the text, a number gives the number; anything else does not evaluate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    public enum GH_ValueListMode { CheckList, DropDown }

    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }
        public string Expression { get; set; }
        public bool Selected { get; set; }

        public IGH_Goo Value
        {
            get
            {
                var text = Expression?.Trim() ?? string.Empty;
                if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                    return new GH_String(text.Substring(1, text.Length - 2));
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)
                    ? new GH_Number(number)
                    : null;
            }
        }
    }

    public class GH_ValueList : GH_Param<IGH_Goo>
    {
        /// <summary>A new list starts with the items One to Four, the first one selected.</summary>
        public GH_ValueList()
            : base("Value List", "List", "Provides a list of preset values to choose from", "Params", "Input", GH_ParamAccess.item)
        {
            ListItems.Add(new GH_ValueListItem("One", "1") { Selected = true });
            ListItems.Add(new GH_ValueListItem("Two", "2"));
            ListItems.Add(new GH_ValueListItem("Three", "3"));
            ListItems.Add(new GH_ValueListItem("Four", "4"));
        }

        public override Guid ComponentGuid => new Guid("78c817ca-5310-41d7-99a0-fb91b1b43124");
        public GH_ValueListMode ListMode { get; set; }
        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();

        public void SelectItem(int index)
        {
            for (int i = 0; i < ListItems.Count; i++)
                ListItems[i].Selected = i == index;
        }

        public override void CollectData()
        {
            m_data.Clear();
            m_data.AppendRange(ListItems.Where(item => item.Selected).Select(item => item.Value), new GH_Path(0));
        }
    }
}
