/*
 * Provides a dropdown value list of Plotly colorscale names. The preset items are written in the
 * constructor and again when the object is added to a document. They are written only when the
 * list is empty or still holds exactly the four items One, Two, Three and Four. Any other content
 * is kept, such as a list that was edited or loaded with its own items. Each item's value is the
 * preset name in double quotes, and the first item is selected after filling.
 */
using Grasshopper.Kernel.Special;

namespace SoltaRex.Components.Utils
{
    public class GH_ColorscaleValueList : GH_ValueList
    {
        /// <summary>
        /// This order is the dropdown order, and the first entry, Viridis, becomes the default
        /// selection.
        /// </summary>
        private static readonly string[] Presets =
        {
            "Viridis",
            "Cividis",
            "Inferno",
            "YlOrRd",
            "YlGnBu",
            "RdBu",
            "Portland",
            "Picnic",
            "Jet",
            "Hot",
            "Greys",
            "Greens",
            "Electric",
            "Earth",
            "Bluered",
            "Blackbody"
        };

        public GH_ColorscaleValueList()
        {
            this.Name = "Colorscale Presets";
            this.NickName = "Colorscale";
            this.Description = "Predefined Plotly.js colorscale names.";
            this.Category = "SoltaRex";
            this.SubCategory = "Utils";
            this.ListMode = GH_ValueListMode.DropDown;
            EnsureDefaultItems();
        }

        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.quarternary;

        public override System.Guid ComponentGuid => new System.Guid("577FC427-6421-48CA-886F-71AE97D4E692");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ColorscalePresets;

        public override void AddedToDocument(Grasshopper.Kernel.GH_Document document)
        {
            // Runs before the base call, so a list still holding placeholder items is filled,
            // while a list with its own items fails the check and is left alone.
            EnsureDefaultItems();
            base.AddedToDocument(document);
        }

        private void EnsureDefaultItems()
        {
            if (!ShouldReplaceWithPresetItems())
            {
                return;
            }

            this.ListItems.Clear();
            foreach (var preset in Presets)
            {
                // The value carries literal quote characters around the name: Viridis gets the
                // value "Viridis" including the quotes.
                var quotedValue = "\"" + preset + "\"";
                this.ListItems.Add(new GH_ValueListItem(preset, quotedValue));
            }

            // True whenever this point is reached, since the preset array holds sixteen names.
            if (this.ListItems.Count > 0)
            {
                this.ListItems[0].Selected = true;
            }
        }

        private bool ShouldReplaceWithPresetItems()
        {
            if (this.ListItems.Count == 0)
            {
                return true;
            }

            // Only a list of exactly four items is compared. Names match case-insensitively, and a
            // null item counts as an empty name, which fails the match.
            if (this.ListItems.Count == 4)
            {
                string name0 = this.ListItems[0]?.Name ?? string.Empty;
                string name1 = this.ListItems[1]?.Name ?? string.Empty;
                string name2 = this.ListItems[2]?.Name ?? string.Empty;
                string name3 = this.ListItems[3]?.Name ?? string.Empty;

                return name0.Equals("One", System.StringComparison.OrdinalIgnoreCase)
                    && name1.Equals("Two", System.StringComparison.OrdinalIgnoreCase)
                    && name2.Equals("Three", System.StringComparison.OrdinalIgnoreCase)
                    && name3.Equals("Four", System.StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }
    }
}
