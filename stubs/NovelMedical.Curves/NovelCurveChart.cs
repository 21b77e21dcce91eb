// Stand-in for the host's curve chart library (NovelMedical.Curves): the chart's data types and a
// plain chart that draws its title and each curve as a polyline, callable from any thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using NovelMedical.Curves.Common;
using NovelMedical.Curves.Plotter.Base;

namespace NovelMedical.Curves.Common
{
    public class PointC
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace NovelMedical.Curves.Plotter.Base
{
    public static class NovelCurveStruct
    {
        /// <summary>
        /// Titles and axes of a chart.
        /// </summary>
        public class NovelCurveChartInfo
        {
            public string CurveTitle { get; set; } = "";
            public string XTitle { get; set; } = "";
            public string YTitle { get; set; } = "";
            public double XScaleValue { get; set; }
            public double XSecScaleValue { get; set; }
            public double YScaleValue { get; set; }
            public double YSecScaleValue { get; set; }
            public double XMinValue { get; set; }
            public double YMinValue { get; set; }
        }

        /// <summary>
        /// One curve.
        /// </summary>
        public class NovelCurveInfo
        {
            public Brush CurveColor { get; set; } = Brushes.Black;
            public string Name { get; set; } = "";
            public List<PointC> CurvePointCollection { get; set; } = new List<PointC>();
        }
    }
}

namespace NovelMedical.Curves.Controls
{
    public class NovelCurveChart : UserControl
    {
        private readonly Canvas m_canvas = new Canvas { ClipToBounds = true };
        private List<NovelCurveStruct.NovelCurveInfo> m_curves = new List<NovelCurveStruct.NovelCurveInfo>();
        private NovelCurveStruct.NovelCurveChartInfo m_chartInfo = null;

        public NovelCurveChart()
        {
            Content = m_canvas;
            SizeChanged += (sender, e) => Draw();
        }

        /// <summary>
        /// Shows these curves in place of the earlier ones.
        /// </summary>
        public void AddCurves(List<NovelCurveStruct.NovelCurveInfo> curves, NovelCurveStruct.NovelCurveChartInfo chartInfo)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => AddCurves(curves, chartInfo)));
                return;
            }
            m_curves = curves;
            m_chartInfo = chartInfo;
            Draw();
        }

        /// <summary>
        /// Scales the X range from XMinValue and the Y range from YMinValue to the largest values
        /// into the control, below the title.
        /// </summary>
        private void Draw()
        {
            m_canvas.Children.Clear();
            if (m_chartInfo == null)
            {
                return;
            }
            const double dTop = 20.0;
            m_canvas.Children.Add(new TextBlock { Text = $"{m_chartInfo.CurveTitle} ({m_chartInfo.XTitle}, {m_chartInfo.YTitle})" });

            List<PointC> all = m_curves.SelectMany(c => c.CurvePointCollection).ToList();
            if (all.Count == 0)
            {
                return;
            }
            double xMin = Math.Min(m_chartInfo.XMinValue, all.Min(p => p.X));
            double yMin = Math.Min(m_chartInfo.YMinValue, all.Min(p => p.Y));
            double xSpan = Math.Max(all.Max(p => p.X) - xMin, 1e-9);
            double ySpan = Math.Max(all.Max(p => p.Y) - yMin, 1e-9);
            double width = ActualWidth;
            double height = Math.Max(ActualHeight - dTop, 0.0);
            foreach (NovelCurveStruct.NovelCurveInfo curve in m_curves)
            {
                Polyline line = new Polyline { Stroke = curve.CurveColor, StrokeThickness = 1.5, ToolTip = curve.Name };
                foreach (PointC p in curve.CurvePointCollection)
                {
                    line.Points.Add(new Point((p.X - xMin) / xSpan * width, dTop + (1.0 - (p.Y - yMin) / ySpan) * height));
                }
                m_canvas.Children.Add(line);
            }
        }
    }
}
