// Stand-in for the DICOM dataset library (namespace Dicom, fo-dicom's names; no DICOM package is
// served here): a dataset of tagged values that the host stores and the plug-in reads.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Dicom
{
    /// <summary>
    /// A DICOM tag, (group, element).
    /// </summary>
    public sealed class DicomTag : IEquatable<DicomTag>
    {
        #region Tags
        public static readonly DicomTag SliceThickness = new DicomTag(0x0018, 0x0050);
        public static readonly DicomTag CollimatorType = new DicomTag(0x0018, 0x1181);
        public static readonly DicomTag ImagePositionPatient = new DicomTag(0x0020, 0x0032);
        #endregion

        public ushort Group { get; }
        public ushort Element { get; }

        public DicomTag(ushort group, ushort element)
        {
            Group = group;
            Element = element;
        }

        public bool Equals(DicomTag other)
        {
            return other != null && other.Group == Group && other.Element == Element;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DicomTag);
        }

        public override int GetHashCode()
        {
            return (Group << 16) | Element;
        }
    }

    /// <summary>
    /// Tagged values of one DICOM object.
    /// </summary>
    public class DicomDataset
    {
        private readonly Dictionary<DicomTag, object> m_values = new Dictionary<DicomTag, object>();

        /// <summary>
        /// Stores a value under the tag, replacing any earlier one.
        /// </summary>
        public DicomDataset AddOrUpdate<T>(DicomTag tag, T value)
        {
            m_values[tag] = value;
            return this;
        }

        /// <summary>
        /// The stored value converted to T (DICOM text is invariant), or defaultValue when the tag
        /// is absent.
        /// </summary>
        public T Get<T>(DicomTag tag, T defaultValue)
        {
            object value;
            if (!m_values.TryGetValue(tag, out value) || value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
