// Stand-in for the host's QC value table (NovelQCGeneralControl.NovelQCValueTablePanel): a
// label/value row for each entry of an XML table template, callable from any thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace NovelQCGeneralControl
{
    public class NovelQCValueTablePanel : UserControl
    {
        private readonly StackPanel m_rows = new StackPanel();
        private readonly Dictionary<string, Grid> m_rowByKey = new Dictionary<string, Grid>();
        private readonly Dictionary<string, TextBlock> m_valueByKey = new Dictionary<string, TextBlock>();

        public NovelQCValueTablePanel()
        {
            Content = new ScrollViewer { Content = m_rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        /// <summary>
        /// Shows one row for each &lt;Item Key="..." Label="..."/&gt; of the template; a missing file
        /// leaves the table empty.
        /// </summary>
        public void LoadTableDataTemplateFile(string path)
        {
            m_rows.Children.Clear();
            m_rowByKey.Clear();
            m_valueByKey.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (XElement item in XDocument.Load(path).Root.Elements("Item"))
            {
                string key = (string)item.Attribute("Key");
                Grid row = new Grid();
                row.ColumnDefinitions.Add(new ColumnDefinition());
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                TextBlock value = new TextBlock { Margin = new Thickness(2) };
                Grid.SetColumn(value, 1);
                row.Children.Add(new TextBlock { Text = (string)item.Attribute("Label"), Margin = new Thickness(2) });
                row.Children.Add(value);
                m_rows.Children.Add(row);
                m_rowByKey[key] = row;
                m_valueByKey[key] = value;
            }
        }

        /// <summary>
        /// Collapses or shows the row of that key.
        /// </summary>
        public void HideValueData(string key, bool hide)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => HideValueData(key, hide)));
                return;
            }
            Grid row;
            if (m_rowByKey.TryGetValue(key, out row))
            {
                row.Visibility = hide ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Sets the value shown in the row of that key.
        /// </summary>
        public void SetValueData(string key, string value)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => SetValueData(key, value)));
                return;
            }
            TextBlock text;
            if (m_valueByKey.TryGetValue(key, out text))
            {
                text.Text = value;
            }
        }
    }
}
