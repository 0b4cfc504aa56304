// Stand-in for the web page that hosts the plug-in: mouse gestures from standard input, the adorner and the rows on standard output.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RowDragDrop_SL;
using Telerik.Windows.Controls;

var app = new App();
var plugin = new Plugin(app);
var page = (Page)app.RootVisual;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length != 3 || !new[] { "down", "move", "up" }.Contains(words[0]) || !double.TryParse(words[1], out double x) || !double.TryParse(words[2], out double y))
    {
        Console.Error.WriteLine("Cannot read: " + line);
        continue;
    }
    plugin.Mouse(words[0], x, y);
    Console.WriteLine(line);
    foreach (FrameworkElement indicator in ((Panel)page.FindName("Adorner")).Children)
        Console.WriteLine("  " + indicator.GetType().Name + " at " + Canvas.GetLeft(indicator) + ", " + Canvas.GetTop(indicator) + ": " + indicator.DataContext);
}
plugin.Close();
foreach (var record in ((RadGridView)page.FindName("GridView")).ItemsControl.Records)
    Console.WriteLine(record.Data);
