using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Windows.UI.Xaml.Media;
using Evsanix.Recognition;

namespace Evsanix.BarcodePicker.ViewModels
{
    /// <summary>
    /// A recognized code drawn over the preview: pathData outlines its location in camera-image
    /// coordinates, which the picker maps onto the screen.
    /// </summary>
    internal class CodeItem : iCodeItem
    {
        private readonly BarcodeSymbology m_symbology;
        private readonly string m_data;

        public event PropertyChangedEventHandler PropertyChanged;

        public Geometry pathData { get; private set; }

        internal CodeItem(Barcode code)
        {
            m_symbology = code.Symbology;
            m_data = code.Data;
            var outline = new PathFigure { IsClosed = true, StartPoint = new Windows.Foundation.Point(code.Location.TopLeft.X, code.Location.TopLeft.Y) };
            foreach (var p in code.Location.AllPoints().Skip(1))
                outline.Segments.Add(new LineSegment { Point = new Windows.Foundation.Point(p.X, p.Y) });
            var geometry = new PathGeometry();
            geometry.Figures.Add(outline);
            pathData = geometry;
        }

        internal void moveTo(Geometry location)
        {
            pathData = location;
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("pathData"));
        }

        public int getCodeHash()
        {
            return ((int)m_symbology * 397) ^ (m_data ?? "").GetHashCode();
        }

        public bool isCodeEqual(iCodeItem that)
        {
            var other = that as CodeItem;
            return other != null && other.m_symbology == m_symbology && other.m_data == m_data;
        }
    }

    /// <summary>
    /// Keeps the drawn codes in step with the latest scan: an item per code, an equal code moving
    /// its item in place, and the items of codes no longer scanned removed.
    /// </summary>
    internal static class CodesUpdater
    {
        public static void update(ObservableCollection<iCodeItem> items, Barcode[] codes)
        {
            var current = new List<iCodeItem>();
            foreach (var code in codes)
            {
                var item = new CodeItem(code);
                var existing = items.OfType<CodeItem>().FirstOrDefault(i => i.getCodeHash() == item.getCodeHash() && i.isCodeEqual(item));
                if (existing == null)
                    items.Add(item);
                else
                    existing.moveTo(item.pathData);
                current.Add(existing ?? item);
            }
            foreach (var stale in items.Where(i => !current.Contains(i)).ToList())
                items.Remove(stale);
        }
    }
}
