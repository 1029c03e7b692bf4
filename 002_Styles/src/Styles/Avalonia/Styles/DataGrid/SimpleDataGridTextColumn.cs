/*
 * A data grid text column that adjusts the controls its base creates. Display cells are vertically
 * centred with a horizontal margin, and editing text boxes get the DataGridTextBoxStyle class so a
 * style can target them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Styles.Avalonia.Styles.DataGrid;

public class SimpleDataGridTextColumn : DataGridTextColumn
{
    protected override Control GenerateElement(DataGridCell cell, object dataItem)
    {
        var textBlock = base.GenerateElement(cell, dataItem);
        textBlock.VerticalAlignment = VerticalAlignment.Center;
        // "4 0" parses as 4 on the left and right and 0 on the top and bottom.
        textBlock.Margin = Thickness.Parse("4 0");
        return textBlock;
    }

    protected override Control GenerateEditingElementDirect(DataGridCell cell, object dataItem)
    {
        // The cast expects the base editor to be a TextBox, and any other control would throw
        // here.
        var textBox = (TextBox)base.GenerateEditingElementDirect(cell, dataItem);
        textBox.Classes.Add("DataGridTextBoxStyle");
        return textBox;
    }
}
