using AlgorithCSWrapper;
using Dicom;
using FusionRegister4ACWithROI;
using NovelAnnoModule;
using NovelImageControllerNS;
using NovelImageObjectNS;
using NovelMedical.Curves;
using System;
using System.ComponentModel;
using System.Windows;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// Settings bound to the panel. The activities are kept as strings, so parsing and validation
    /// happen wherever they are read.
    /// </summary>
    public class SCRSettingParams : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// These two flags are auto-properties with no notification, so a bound view is not updated
        /// when code changes them.
        /// </summary>
        public bool CalcContrast { get; set; } = true;

        public bool CalcQuantitative { get; set; } = true;

        /// <summary>
        /// Default hot-region injected activity, used until the user edits it. It is written in the
        /// current culture, in which the panel parses it.
        /// </summary>
        private string hotInjectionActivity = Convert.ToString(4.8);
        public string HotInjectionActivity
        {
            get { return hotInjectionActivity; }
            set
            {
                hotInjectionActivity = value;
                OnPropertyChanged("HotInjectionActivity");
            }
        }

        /// <summary>
        /// Default background injected activity, used until the user edits it, in the current
        /// culture like the hot one.
        /// </summary>
        private string backInjectionActivity = Convert.ToString(0.33);
        public string BackInjectionActivity
        {
            get { return backInjectionActivity; }
            set
            {
                backInjectionActivity = value;
                OnPropertyChanged("BackInjectionActivity");
            }
        }
    }
}
