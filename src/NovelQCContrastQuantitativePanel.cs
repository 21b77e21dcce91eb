/*
 * Runs a WPF panel for a SPECT contrast and quantitative QC activity. It shows a fused SPECT/CT
 * view and places circular 2D ROIs and spherical 3D VOIs on it at fixed positions for the phantom
 * in use. When the user calculates, it converts those shapes back to SPECT voxel indices and
 * stores them as ROI files on the activity's process unit, then shows the returned values in two
 * tables and a curve. The activity drives it through UpdatePanel: UpdateImage builds the
 * FusionView, AddROI places shapes on it, and the result commands fill the tables. Whether an MPH
 * phantom is present, read from the process unit, picks the sphere sizes, the positions and the
 * visible table rows.
 */
using Novel3DImageControllerNS;
using Novel3DModel;
using NovelAnnoModule;
using NovelGeneralActivity;
using NovelImageControllerNS;
using NovelImageObjectNS;
using NovelMedical.Curves.Common;
using NovelMedical.Curves.Controls;
using NovelMedical.Curves.Plotter.Base;
using NovelProtocolInterface;
using NovelQCGeneralControl;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Utils2020;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    public partial class NovelQCContrastQuantitativePanel : UserControl, INovelActivityDisplayWidget
    {
        /// <summary>
        /// Read-only view of the checkbox-bound setting. AddRois, the checkbox handler and the
        /// Calculate button all branch on this same scrSettingParams value.
        /// </summary>
        public bool CalcContrast
        {
            get { return scrSettingParams.CalcContrast; }
        }

        /// <summary>
        /// Read-only view of the quantitative setting. When it is true, AddRois builds 3D VOIs and
        /// Calculate writes the quantitative ROI file.
        /// </summary>
        public bool CalcQuantitative
        {
            get { return scrSettingParams.CalcQuantitative; }
        }

        /// <summary>
        /// This instance is the DataContext, so the XAML bindings write into it, including the
        /// checkboxes and the injection activities read at Calculate time. Assigning a new object
        /// to this field after construction would leave the bindings on the old one, because
        /// DataContext keeps its own reference.
        /// </summary>
        public SCRSettingParams scrSettingParams = new SCRSettingParams();

        /// <summary>
        /// 2D ellipse annotations for the background, hot and cold spheres. Create2DRois fills them
        /// and Generate2DROI reads them back. Each list's order is the order its rows are written
        /// to the contrast ROI file.
        /// </summary>
        private List<NovelEllipseAnnoObject> _BKRois = new List<NovelEllipseAnnoObject>();
        private List<NovelEllipseAnnoObject> _HotRois = new List<NovelEllipseAnnoObject>();
        private List<NovelEllipseAnnoObject> _ColdRois = new List<NovelEllipseAnnoObject>();
        /// <summary>
        /// Lung-insert ROI, created only for the standard phantom. Generate2DROI appends it as the
        /// last row when it is set.
        /// </summary>
        private NovelEllipseAnnoObject _LungROI = null;

        /// <summary>
        /// Sphere diameters in mm for the current phantom. Create2DRois always sets them; CreateVOI
        /// sets _HotROIDiam only while no 2D hot ROIs exist. GenerateVOIsInfo halves _HotROIDiam to
        /// give each hot VOI its radius.
        /// </summary>
        private double[] _HotROIDiam = null;
        private double[] _ColdROIDiam = null;
        private double _LungROIDiam = 0.0;
        /// <summary>
        /// Background VOI diameter in mm: 120 for the standard phantom or 40 for MPH. CreateVOI
        /// sets it, and GenerateVOIsInfo halves it into the background radius.
        /// </summary>
        private double _BkgROIDiam = 0.0;

        /// <summary>
        /// 3D VOIs in creation order: the background first, then one per hot sphere in diameter
        /// order. GenerateVOIsInfo relies on this order to pair each VOI with its radius, and
        /// VOICombox lists the same names after a "NULL" entry.
        /// </summary>
        protected List<Novel3DVOI> _lstNovel3DVOIs = new List<Novel3DVOI>();

        /// <summary>
        /// Loads both table templates first so that ShowOrHideItem has rows to act on. Activity is
        /// still null at this point, so the standard-phantom rows show and the MPH rows stay hidden
        /// until an UpdateImage command checks the phantom again.
        /// </summary>
        public NovelQCContrastQuantitativePanel()
        {
            InitializeComponent();
            this.DataContext = scrSettingParams;
            ContrastValueTable.LoadTableDataTemplateFile(@"..\Config\QCConfig\SPECTContrastQuantitative\ContrastValue.xml");
            QuantitativeValueTable.LoadTableDataTemplateFile(@"..\Config\QCConfig\SPECTContrastQuantitative\QuantitativeValue.xml");
            ShowOrHideItem();
        }

        #region INovelActivityDisplayWidget

        /// <summary>
        /// Set from outside after construction. Most methods cast it to
        /// NovelQCSPECTContrastQuantitativeActivity and return early when it is unset or of another
        /// type.
        /// </summary>
        public INovelActivity Activity
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread the change is queued with BeginInvoke
        /// and applied later, so Visibility may still be unchanged when this returns. Hidden,
        /// unlike Collapsed, keeps the panel's layout space.
        /// </summary>
        public void Show(bool bShow)
        {
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                if (bShow)
                {
                    this.Dispatcher.BeginInvoke(new ShowDelegate(() => { this.Visibility = Visibility.Visible; }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new ShowDelegate(() => { this.Visibility = Visibility.Hidden; }));
                }
            }
            else
            {
                if (bShow)
                {
                    this.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Compares updateContent with the ContrastQuantitativeDefine constants. The checks are
        /// independent ifs, so a string that matches none does nothing. UpdateImage has to come
        /// before AddROI, because the ROI and VOI methods return early while grid4FusionView has no
        /// FusionView.
        /// </summary>
        public void UpdatePanel(string updateContent = "")
        {
            if (ContrastQuantitativeDefine.UpdateImage == updateContent)
            {
                // The phantom type is checked again here because the constructor ran before
                // Activity was set.
                ShowOrHideItem();
                UpdateFusionData();
            }

            if (ContrastQuantitativeDefine.AddROI == updateContent)
            {
                AddRois();
            }

            if (ContrastQuantitativeDefine.UpdateContrastResults == updateContent)
            {
                UpdateContrastResults();
            }

            if (ContrastQuantitativeDefine.UpdateQuantitativeResults == updateContent)
            {
                UpdateQuantitativeResults();
            }
        }

        #endregion INovelActivityDisplayWidget

        #region Private function
        /// <summary>
        /// Picks the table rows from unit.IsMPHIn(); a missing activity or process unit counts as
        /// the standard phantom. With MPH present, ShowOrHideMPHItem(false) shows the MPH rows and
        /// ShowOrHidePHItem(true) hides the standard ones. Without it, the reverse happens.
        /// </summary>
        private void ShowOrHideItem()
        {
            bool bIsMph = false;
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                bIsMph = false;
            }
            else
            {
                SPECTContrastQuantitativeProcessUnit unit = curActivity.ContrastQuantitativeProcessUnit;
                if (unit == null)
                {
                    bIsMph = false;
                }
                else
                {
                    bIsMph = unit.IsMPHIn();
                }
            }
            ShowOrHideMPHItem(!bIsMph);
            ShowOrHidePHItem(bIsMph);
        }
        /// <summary>
        /// Row keys here must match the keys filled by UpdateMPHContrastResults and
        /// UpdateMPHQuantitativeResults. The MPH ground rows have their own keys ending in MPH, so
        /// they can be hidden apart from the standard ground rows.
        /// </summary>
        private void ShowOrHideMPHItem(bool bHide)
        {
            ContrastValueTable.HideValueData("HotSphereContrast10", bHide);
            ContrastValueTable.HideValueData("HotSphereContrast15", bHide);
            ContrastValueTable.HideValueData("HotSphereContrast24", bHide);
            ContrastValueTable.HideValueData("ColdSphereContrast24", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange10", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange15", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange24", bHide);
            QuantitativeValueTable.HideValueData("GroundPercentDeviationMPH", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation10mm", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation15mm", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation24mm", bHide);
            QuantitativeValueTable.HideValueData("MeanGroundConcentraMPH", bHide);
            QuantitativeValueTable.HideValueData("Mean10mmConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean15mmConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean24mmConcentra", bHide);
        }
        /// <summary>
        /// Standard-phantom counterpart. Its keys match UpdatePHContrastResults and
        /// UpdatePHQuantitativeResults, with two cold spheres (28 and 37 mm) where MPH has one.
        /// </summary>
        private void ShowOrHidePHItem(bool bHide)
        {
            ContrastValueTable.HideValueData("HotSphereContrast13", bHide);
            ContrastValueTable.HideValueData("HotSphereContrast17", bHide);
            ContrastValueTable.HideValueData("HotSphereContrast22", bHide);
            ContrastValueTable.HideValueData("HotSphereContrast28", bHide);
            ContrastValueTable.HideValueData("ColdSphereContrast28", bHide);
            ContrastValueTable.HideValueData("ColdSphereContrast37", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange13", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange17", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange22", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange28", bHide);
            ContrastValueTable.HideValueData("RelativeBackgroundChange37", bHide);
            QuantitativeValueTable.HideValueData("GroundPercentDeviation", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation13mm", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation17mm", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation22mm", bHide);
            QuantitativeValueTable.HideValueData("PercentDeviation28mm", bHide);
            QuantitativeValueTable.HideValueData("MeanGroundConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean13mmConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean17mmConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean22mmConcentra", bHide);
            QuantitativeValueTable.HideValueData("Mean28mmConcentra", bHide);
        }

        /// <summary>
        /// Replaces the grid's child with a new FusionView on every call. The ROI, VOI and
        /// selection methods all look the view up as Children[0], so they only ever work with the
        /// newest one. The series and instance are read before dispatching, so queued work uses the
        /// values current at call time.
        /// </summary>
        private void UpdateFusionData()
        {
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            NovelSeries ctSeries = curActivity.CTSeries;
            NovelInstance inst = curActivity.ReconedInst;

            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                this.Dispatcher.BeginInvoke(new ShowDelegate(() => 
                {
                    grid4FusionView.Children.Clear();
                    FusionView fv = new FusionView();
                    fv.setDataSrc(inst, ctSeries);
                    grid4FusionView.Children.Add(fv);
                }));
            }
            else
            {
                grid4FusionView.Children.Clear();
                FusionView fv = new FusionView();
                fv.setDataSrc(inst, ctSeries);
                grid4FusionView.Children.Add(fv);
            }
        }

        /// <summary>
        /// Runs Create2DRois on the UI thread, queued asynchronously when called from another
        /// thread.
        /// </summary>
        private void Add2DROI()
        {
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                this.Dispatcher.BeginInvoke(new ShowDelegate(Create2DRois));
            }
            else
            {
                Create2DRois();
            }
        }

        /// <summary>
        /// 添加ROI
        /// 根据SCR参数设置界面，决定创建2DROI或者3DVOI，不需要其他参数
        /// </summary>
        private void AddRois()
        {
            // Contrast uses 2D ROIs and quantitation uses 3D VOIs. With both settings on, both
            // kinds are created; with neither, nothing happens.
            if (scrSettingParams.CalcContrast)
            {
                Add2DROI();
            }
            if (scrSettingParams.CalcQuantitative)
            {
                AddVOI();
            }
        }

        private void AddVOI()
        {
            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                this.Dispatcher.BeginInvoke(new ShowDelegate(CreateVOI));
            }
            else
            {
                CreateVOI();
            }
        }

        /// <summary>
        /// Builds a background VOI and one spherical VOI per hot sphere at fixed phantom positions,
        /// and refills VOICombox with their names. Positions are SPECT pixel offsets turned into
        /// world mm as pixel times spacing plus the SPECT volume origin. For example, width 128
        /// gives a scale of 0.5, so the first standard hot sphere at 148.26 on the 256 grid becomes
        /// pixel 74.13; at 4 mm spacing with OriginX -256 its center lies at 40.52 mm.
        /// </summary>
        private void CreateVOI()
        {
           

            // Earlier VOIs and combo entries are dropped before the rebuild, so repeated AddROI
            // commands do not stack names in the combo box.
            if (_lstNovel3DVOIs.Count != 0)
            {
                _lstNovel3DVOIs.Clear();
                VOICombox.Items.Clear();
            }
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            SPECTContrastQuantitativeProcessUnit unit = curActivity.ContrastQuantitativeProcessUnit;
            if (unit == null)
            {
                return;
            }

            // If 2D hot ROIs already exist, _HotROIDiam keeps the values Create2DRois set.
            // Otherwise the diameters are chosen here by phantom type: four for the standard
            // phantom, three for MPH.
            if (_HotRois.Count == 0)
            {
                if (!unit.IsMPHIn())
                {
                    _HotROIDiam = new double[] { 13, 17, 22, 28 };
                }
                else
                {
                    _HotROIDiam = new double[] { 10, 15, 24 };
                }
            }
            if (curActivity.ReconedInst == null)
            {
                return;
            }

            // In this method PixelSpacing[1] serves as the spacing for the X, Y and Z axes alike.
            float XSpace = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[1]);

            List<Point> hotPointOffsets = new List<Point>();
            List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
            ushort width = curActivity.ReconedInst.Width;
            ushort height = curActivity.ReconedInst.Height;
            // Standard-phantom positions are given on a 256 x 256 grid and scaled to the real
            // matrix; a 128-wide image gives a scale of 0.5.
            float fCorrRateX = width / 256.0f;
            float fCorrRateY = height / 256.0f;

            if (!unit.IsMPHIn())
            {
                // Offsets and colors are paired by index with _HotROIDiam, so each list must hold
                // at least as many entries as there are diameters: four for this phantom, three
                // for MPH.
                hotPointOffsets.Add(new Point(148.26 * fCorrRateX, 121.29 * fCorrRateY));
                hotPointOffsets.Add(new Point(115.7 * fCorrRateX, 119.6 * fCorrRateY));
                hotPointOffsets.Add(new Point(106.72 * fCorrRateX, 148.59 * fCorrRateY));
                hotPointOffsets.Add(new Point(130.19 * fCorrRateX, 171.62 * fCorrRateY));

                colors.Add(System.Windows.Media.Colors.DarkRed);
                colors.Add(System.Windows.Media.Colors.DeepPink);
                colors.Add(System.Windows.Media.Colors.GreenYellow);
                colors.Add(System.Windows.Media.Colors.Honeydew);
            }
            else
            {
                // The MPH hot spheres sit where Create2DRois lays its MPH hot ROIs, as SPECT pixel
                // indices without the 256-grid scaling.
                hotPointOffsets.Add(new Point(25.5, 35.5));
                hotPointOffsets.Add(new Point(35.5, 25.5));
                hotPointOffsets.Add(new Point(45.5, 35.5));

                colors.Add(System.Windows.Media.Colors.DarkRed);
                colors.Add(System.Windows.Media.Colors.DeepPink);
                colors.Add(System.Windows.Media.Colors.GreenYellow);
            }

            NovelImageViewController imageViewController = null;
            // With no FusionView yet, because UpdateImage has not arrived, there is nothing to
            // attach VOIs to. The method stops here, after the lists have already been emptied
            // above.
            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            FusionView curFusionView = grid4FusionView.Children[0] as FusionView;
            imageViewController = curFusionView.fusionView.m_fusionController;
            if (imageViewController == null)
            {
                return;
            }

            (imageViewController as NovelMPRFusionThreeViewControllerForVOI).IsDrawCenterRect = true;
            // One scaled background point serves both phantoms; only the VOI size differs by
            // phantom.
            Point pBkgPoint = new Point(129.83 * fCorrRateX, 134.16 * fCorrRateY);
            _BkgROIDiam = 120.0;
            if (unit.IsMPHIn())
            {
                _BkgROIDiam = 40.0;
            }
            // The VOIs sit at mid-volume in Z: half the slice count (frames per detector) times
            // the spacing past the SPECT origin. For example, 128 slices at 4 mm put them 256 mm
            // past OriginZ.
            float OriginZ = Convert.ToSingle(curActivity.ReconedInst.GetFrameCount() / curActivity.ReconedInst.nMDetectorModule.listDetectorInfoSQ.Count * 0.5f * XSpace + curFusionView.fusionView.SpectVolume.OriginZ);
            // Background VOI center in world mm. Pixel 64.915, which is 129.83 at a scale of 0.5,
            // times 4 mm plus origin -256 gives 3.66 mm.
            float OriginX = Convert.ToSingle(pBkgPoint.X * XSpace + curFusionView.fusionView.SpectVolume.OriginX);
            float OriginY = Convert.ToSingle(pBkgPoint.Y * XSpace + curFusionView.fusionView.SpectVolume.OriginY);

            // The "NULL" entry takes index 0, so the combo box can show a choice that names no
            // VOI. The VOI names follow in the same order as _lstNovel3DVOIs.
            VOICombox.Items.Add("NULL");
            // The background VOI receives _BkgROIDiam itself as its fR size argument, while each
            // hot VOI below receives half its diameter.
            _lstNovel3DVOIs.Add(Create3DROIs(imageViewController, "BkgVOI", OriginX, OriginY, OriginZ, Convert.ToSingle(_BkgROIDiam), System.Windows.Media.Colors.Cyan));
            VOICombox.Items.Add("BkgVOI");
            int hotSphereROINameCounter = 0;
            foreach (var diameter in _HotROIDiam)
            {
                // Hot sphere radius from its diameter: a 22 mm sphere gives an fR of 11. The names
                // run HotVOI0, HotVOI1 and on in diameter order.
                float fR = Convert.ToSingle(diameter * 0.5);
                string strRoiName = "HotVOI" + hotSphereROINameCounter.ToString();
                OriginX = Convert.ToSingle(hotPointOffsets[hotSphereROINameCounter].X * XSpace + curFusionView.fusionView.SpectVolume.OriginX);
                OriginY = Convert.ToSingle(hotPointOffsets[hotSphereROINameCounter].Y * XSpace + curFusionView.fusionView.SpectVolume.OriginY);

                _lstNovel3DVOIs.Add(Create3DROIs(imageViewController, strRoiName, OriginX, OriginY, OriginZ, fR, colors[hotSphereROINameCounter]));
                hotSphereROINameCounter++;
                VOICombox.Items.Add(strRoiName);
            }
            // Resets the selection to the placeholder after the rebuild.
            VOICombox.SelectedIndex = 0;
        }

        /// <summary>
        /// 在融合图像上创建本底、热球、冷球和肺内的2D ROI
        /// </summary>
        private void Create2DRois()
        {
            // The lists are emptied only when both the hot and cold lists hold ROIs. If either is
            // empty, the new ROIs are appended to whatever the lists already hold.
            if (_HotRois.Count != 0 && _ColdRois.Count != 0)
            {
                _HotRois.Clear();
                _ColdRois.Clear();
                _BKRois.Clear();
            }

            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            SPECTContrastQuantitativeProcessUnit unit = curActivity.ContrastQuantitativeProcessUnit;
            if (unit == null)
            {
                return;
            }
            //1. 计算ROI位置和大小（和具体的Phantom有关）
            if (!unit.IsMPHIn())
            {
                // Diameters in mm for the standard phantom: four hot, two cold, and a 30 mm lung
                // ROI. MPH uses three hot and one cold; its lung diameter is set, but no lung ROI
                // is drawn for MPH.
                _HotROIDiam = new double[] { 13, 17, 22, 28 };
                _ColdROIDiam = new double[] { 28, 37 };
                _LungROIDiam = 30;
            }
            else
            {
                _HotROIDiam = new double[] { 10, 15, 24 };
                _ColdROIDiam = new double[] { 24 };
                _LungROIDiam = 30;
            }

            NovelImageController imageController = null;
            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }

            FusionView curFusionView = grid4FusionView.Children[0] as FusionView;
            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            // Ellipses are drawn on the third image controller returned, and their coordinates are
            // in that controller's fusion pixel grid.
            imageController = curFusionView.fusionView.m_fusionController.GetAllImageController()[2]; //放射性ImageController
            //2. 计算ROI在CT空间中的index或是volume的Origin
            //3. 在融合控件里创建ROI

            if (imageController != null)
            {
                if (curActivity.ReconedInst == null)
                {
                    return;
                }

                // Millimetres per fusion pixel, used below to turn every diameter and world offset
                // into fusion pixels.
                float fMinPixelSpacing = GetMinFusionPixelSize();

                // Background ROI diameter in fusion pixels: with 0.98 mm pixels, 37 mm becomes
                // about 37.76 pixels.
                double dDiam37 = 37.0f / fMinPixelSpacing;

                ushort width = curActivity.ReconedInst.Width;
                ushort height = curActivity.ReconedInst.Height;
                float fCorrRateX = width / 256.0f;
                float fCorrRateY = height / 256.0f;
                // Twelve background ROI centers for the standard phantom, on the 256 grid and
                // scaled like the hot offsets.
                Point[] bkgPointOffsets = new Point[] 
                {
                new Point(86.17 * fCorrRateX, 171.28 * fCorrRateY), new Point(104.07 * fCorrRateX, 178.25 * fCorrRateY), new Point(144.11 * fCorrRateX, 180.54 * fCorrRateY),
                new Point(190.01 * fCorrRateX, 157.44 * fCorrRateY), new Point(80.34 * fCorrRateX, 153.28 * fCorrRateY), new Point(98.74 * fCorrRateX, 103.86 * fCorrRateY),
                new Point(130.35 * fCorrRateX, 95.97 * fCorrRateY), new Point(166.2 * fCorrRateX, 109.7 * fCorrRateY), new Point(190.01 * fCorrRateX, 139.16 * fCorrRateY),
                new Point(75.77 * fCorrRateX, 133.85 * fCorrRateY), new Point(180.87 * fCorrRateX, 174.58 * fCorrRateY), new Point(83.77 * fCorrRateX, 117.85 * fCorrRateY)
            };


                // Two origins are needed. The SPECT origin turns SPECT pixel offsets into world
                // mm, and the fusion volume origin from volumeModel turns world mm into fusion
                // pixels.
                float fSpectVolumeOriginX = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginX);
                float fSpectVolumeOriginY = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginY);

                Novel3DVolumeModel volumeModel = (curFusionView.fusionView.m_fusionController as Novel3DViewController).Volume3DModel;
                float fOriginX = Convert.ToSingle(volumeModel.OriginX);
                float fOriginY = Convert.ToSingle(volumeModel.OriginY);

                // PixelSpacing[1] scales X and PixelSpacing[0] scales Y, the same pairing
                // Generate2DROI uses when it converts back.
                float fXSpace = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[1]);
                float fYSpace = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[0]);

                // Create2DRois reaches this point on the UI thread through Add2DROI.
                // Dispatcher.Invoke on the owning thread runs the delegate at once, so the ROIs
                // exist when this method returns.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //背景区域
                    Point pPoint = new Point(0, 0);
                    if (!unit.IsMPHIn())
                    {
                        foreach (var point in bkgPointOffsets)
                        {
                            // Fusion-pixel top-left = (pixel × spacing + SPECT origin − fusion
                            // origin) / fusion pixel size − radius. For example, pixel 74.13 at 4
                            // mm, SPECT origin -256, fusion origin -250 and 1 mm fusion pixels
                            // give a center of 290.52. For a 37-pixel ROI that puts the top-left
                            // at 272.02.
                            pPoint.X = (point.X * fXSpace + fSpectVolumeOriginX - fOriginX) / fMinPixelSpacing - dDiam37 * 0.5;
                            pPoint.Y = (point.Y * fYSpace + fSpectVolumeOriginY - fOriginY) / fMinPixelSpacing - dDiam37 * 0.5;
                            _BKRois.Add(CreateROIs(imageController, pPoint, dDiam37, System.Windows.Media.Colors.Yellow));
                        }
                    }
                    //采用MPH的体模几何中心位置创建本底ROI
                    else
                    {
                        // MPH background ROIs are 24 mm wide and sit at six fixed SPECT pixel
                        // positions, used without 256-grid scaling, like the MPH hot positions.
                        double dDiam24 = 24.0f / fMinPixelSpacing;
                        Point[] pts = { new Point(28.5, 28.5), new Point(45.5, 28.5), new Point(25.5, 45.5), new Point(45.5, 45.5), new Point(35.5, 39), new Point(35.5, 33) };
                        foreach (var point in pts)
                        {
                            pPoint.X = (point.X * fXSpace + fSpectVolumeOriginX - fOriginX) / fMinPixelSpacing - dDiam24 * 0.5;
                            pPoint.Y = (point.Y * fYSpace + fSpectVolumeOriginY - fOriginY) / fMinPixelSpacing - dDiam24 * 0.5;
                            _BKRois.Add(CreateROIs(imageController, pPoint, dDiam24, System.Windows.Media.Colors.Yellow));
                        }
                    }

                    // These are the same hot positions CreateVOI uses, so each 2D hot ROI shares
                    // its center with the matching hot VOI.
                    List<Point> hotPointOffsets = new List<Point>();
                    if (!unit.IsMPHIn())
                    {
                        hotPointOffsets.Add(new Point(148.26 * fCorrRateX, 121.29 * fCorrRateY));
                        hotPointOffsets.Add(new Point(115.7 * fCorrRateX, 119.6 * fCorrRateY));
                        hotPointOffsets.Add(new Point(106.72 * fCorrRateX, 148.59 * fCorrRateY));
                        hotPointOffsets.Add(new Point(130.19 * fCorrRateX, 171.62 * fCorrRateY));
                    }
                    else
                    {
                        hotPointOffsets.Add(new Point(25.5, 35.5));
                        hotPointOffsets.Add(new Point(35.5, 25.5));
                        hotPointOffsets.Add(new Point(45.5, 35.5));
                    }

                    // Cold centers: two for the standard phantom, paired by index with the 28 and
                    // 37 mm diameters, and one for MPH.
                    List<Point> coldPointOffsets = new List<Point>();
                    if (!unit.IsMPHIn())
                    {
                        coldPointOffsets.Add(new Point(152.44 * fCorrRateX, 159.79 * fCorrRateY));
                        coldPointOffsets.Add(new Point(156.48 * fCorrRateX, 139.37 * fCorrRateY));
                    }
                    else
                    {
                        coldPointOffsets.Add(new Point(35.5, 45.5));
                    }
                    //热球区域
                    int counter = 0;
                    // counter advances on the Y line, after both coordinates have read the same
                    // offset, so offset i is paired with diameter i.
                    foreach (var diameter in _HotROIDiam)
                    {
                        double diam = diameter / fMinPixelSpacing;
                        pPoint.X = (hotPointOffsets[counter].X * fXSpace + fSpectVolumeOriginX - fOriginX) / fMinPixelSpacing - diam * 0.5;
                        pPoint.Y = (hotPointOffsets[counter++].Y * fYSpace + fSpectVolumeOriginY - fOriginY) / fMinPixelSpacing - diam * 0.5;
                        _HotRois.Add(CreateROIs(imageController, pPoint, diam, System.Windows.Media.Colors.Red));
                    }

                    counter = 0;
                    foreach (var diameter in _ColdROIDiam)
                    {
                        double diam = diameter / fMinPixelSpacing;
                        pPoint.X = (coldPointOffsets[counter].X * fXSpace + fSpectVolumeOriginX - fOriginX) / fMinPixelSpacing - diam * 0.5;
                        pPoint.Y = (coldPointOffsets[counter++].Y * fYSpace + fSpectVolumeOriginY - fOriginY) / fMinPixelSpacing - diam * 0.5;
                        _ColdRois.Add(CreateROIs(imageController, pPoint, diam, System.Windows.Media.Colors.Green));
                    }
                    //肺内区域
                    if (!unit.IsMPHIn())
                    {
                        // Lung ROI center on the 256 grid, converted the same way as the others;
                        // it is drawn only for the standard phantom.
                        pPoint = new Point(128.3 * fCorrRateX, 138.35 * fCorrRateY);
                        double diam = _LungROIDiam / fMinPixelSpacing;
                        pPoint.X = (pPoint.X * fXSpace + fSpectVolumeOriginX - fOriginX) / fMinPixelSpacing - diam * 0.5;
                        pPoint.Y = (pPoint.Y * fYSpace + fSpectVolumeOriginY - fOriginY) / fMinPixelSpacing - diam * 0.5;
                        _LungROI = CreateROIs(imageController, pPoint, diam, System.Windows.Media.Colors.Purple);
                    }
                }));
            }
        }

        /// <summary>
        /// Adds a size-locked ellipse bounded by the square from point to point plus dDiam. It is
        /// therefore a circle of diameter dDiam in the controller's pixels, centered half a
        /// diameter from point. It starts unselected, and the result is null if the added object is
        /// not a NovelEllipseAnnoObject.
        /// </summary>
        protected NovelEllipseAnnoObject CreateROIs(NovelImageController imageController, Point point, double dDiam, System.Windows.Media.Color color)
        {
            NovelAnnoObject annoObject = imageController.AnnoController.AddAnnoObject(eAnnoType.ePropErllipse, new Point[] { point, new Point(point.X + dDiam, point.Y + dDiam) });
            annoObject.AnnoColor = color;
            annoObject.IsLockedAnnoSize = true;
            annoObject.IsSelectedAnno = false;
            return annoObject as NovelEllipseAnnoObject;
        }

        /// <summary>
        /// Returns null when the controller does not implement INovel3DVOIOperator. CreateVOI still
        /// adds that null to its list, and GenerateVOIsInfo skips null entries. The same fR is
        /// passed for all three size parameters.
        /// </summary>
        protected Novel3DVOI Create3DROIs(NovelImageViewController imageViewController, string strRoiName,
            float fCenterX, float fCenterY, float fCenterZ, float fR, System.Windows.Media.Color color)
        {
            INovel3DVOIOperator operator3D = imageViewController as INovel3DVOIOperator;
            if (operator3D == null)
            {
                return null;
            }
            Novel3DVOI VOI = operator3D.CreateNovel3DVOI(strRoiName, fCenterX, fCenterY, fCenterZ, fR, fR, fR, color);

            return VOI;
        }

        /// <summary>
        /// Acts only when contrast is checked after the click. Unchecking creates nothing and
        /// removes nothing here.
        /// </summary>
        private void CalcContrastCheckBox_Click(object sender, RoutedEventArgs e)
        {
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            if (scrSettingParams.CalcContrast)
            {
                Add2DROI();
            }
        }

        /// <summary>
        /// Quantitative counterpart: it builds VOIs when the box is checked and a current activity
        /// exists.
        /// </summary>
        private void CalcQuantitativeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            if (scrSettingParams.CalcQuantitative)
            {
                AddVOI();
            }
        }

        /// <summary>
        /// Activity等待用户时继续执行
        /// </summary>
        private void onClickCreateVOIBtn(object sender, RoutedEventArgs e)
        {
            // Resumes the activity only while it is waiting for the user; in any other state the
            // click is ignored.
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity != null)
            {
                if (eActivityStateType.ACTIVITY_STATE_WAIT_USER == curActivity.ActivityState)
                {
                    curActivity.ContinueByActivity(curActivity);
                }
            }
        }

        /// <summary>
        /// 根据SCRParams生成ROI文件，然后发起计算
        /// </summary>
        private void onClickCalculateBtn(object sender, RoutedEventArgs e)
        {
            // Click handlers run on the UI thread, so the synchronous branch normally applies.
            // ContrastROIFile and QuantitativeROIFile are then set before the recalculation
            // command below is sent.
            if (scrSettingParams.CalcContrast)
            {
                if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
                {
                    this.Dispatcher.BeginInvoke(new ShowDelegate(Generate2DROI));
                }
                else
                {
                    Generate2DROI();
                }
            }
            if (scrSettingParams.CalcQuantitative)
            {
                if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
                {
                    this.Dispatcher.BeginInvoke(new ShowDelegate(GenerateVOI));
                }
                else
                {
                    GenerateVOI();
                }
            }
            
            // The activity must also derive from NovelGeneralActivity for a command to be sent.
            // Otherwise the ROI files are written but no calculation starts.
            NovelGeneralActivity.NovelGeneralActivity generalActivity = this.Activity as NovelGeneralActivity.NovelGeneralActivity;

            if (generalActivity != null)
            {
                SPECTContrastQuantitativeProcessUnit unit = (Activity as NovelQCSPECTContrastQuantitativeActivity)?.ContrastQuantitativeProcessUnit;
                if (unit != null)
                {
                    // The injection values from the settings are copied onto the unit before the
                    // command, so the unit holds the current entries when the command is issued.
                    unit.HotActiveConcentration = Convert.ToSingle(scrSettingParams.HotInjectionActivity);
                    unit.BackgroundActiveConcentration = Convert.ToSingle(scrSettingParams.BackInjectionActivity);
                }
                // One command per click: ReCalcContrast whenever contrast is checked, and
                // ReCalcQuantitative only when contrast is off and quantitative is on.
                if (scrSettingParams.CalcContrast)
                {
                    generalActivity.OnCustomPanelCommand(ContrastQuantitativeDefine.ReCalcContrast, null);
                }
                if ((!scrSettingParams.CalcContrast) && scrSettingParams.CalcQuantitative)
                {
                    generalActivity.OnCustomPanelCommand(ContrastQuantitativeDefine.ReCalcQuantitative, null);
                }
            }
        }

        /// <summary>
        /// Converts every 2D ROI back to SPECT voxel indices and writes them out as the contrast
        /// ROI file. Each row is {x index, y index, z index, radius in mm}. All rows share the
        /// slice under the current crosshair, so that intersection decides which slice is measured.
        /// </summary>
        private void Generate2DROI()
        {
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            FusionView curFusionView = grid4FusionView.Children[0] as FusionView;

            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            // Without a SPECT volume there is no origin to convert against, so no contrast ROI
            // file is written.
            if (curFusionView.fusionView.SpectVolume == null)
            {
                return;
            }

            INovel3DVOIOperator voiOperator = curFusionView.fusionView.m_fusionController as INovel3DVOIOperator;
            if (voiOperator == null)
            {
                return;
            }
            Novel3DPoint intersection = new Novel3DPoint();
            // Z index of that slice = (intersection Z − SPECT OriginZ) / slice thickness. A Z of
            // 100 mm with origin -20 mm and 4 mm slices gives 30.
            voiOperator.GetCurrentIntersection(ref intersection);
            float fZSpace = Convert.ToSingle(Utils2020.utils.getSliceThickness(curActivity.ReconedInst));
            float fz = Convert.ToSingle(intersection.Z - curFusionView.fusionView.SpectVolume.OriginZ) / fZSpace; //对应Index

            List<float[]> ROIs = new List<float[]>();

            Novel3DVolumeModel volumeModel = (curFusionView.fusionView.m_fusionController as Novel3DViewController).Volume3DModel;
            float volumeOriginX = Convert.ToSingle(volumeModel.OriginX);
            float volumeOriginY = Convert.ToSingle(volumeModel.OriginY);

            // The fusion volume's ImageSpacing is the mm-per-pixel used to turn ROI rectangles
            // back into world mm.
            Novel3DFusionVolumeModel fusionVolume = (curFusionView.fusionView.m_fusionController as Novel3DViewController).Volume3DModel as Novel3DFusionVolumeModel;
            float fusionPixel = Convert.ToSingle(fusionVolume.ImageSpacing);

            FusionROIIndexInfo indexInfo = new FusionROIIndexInfo();
            indexInfo.fFusionPixel = fusionPixel;
            indexInfo.fFusionOriginX = volumeOriginX;
            indexInfo.fFusionOriginY = volumeOriginY;

            indexInfo.fOriginX = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginX);
            indexInfo.fOriginY = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginY);

            indexInfo.fPixelX = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[1]);
            indexInfo.fPixelY = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[0]);

            // Rows are written in the order background, hot, cold, lung, so the file layout
            // follows list order.
            GetROIsInfo(_BKRois, fz, ref ROIs, indexInfo);
            GetROIsInfo(_HotRois, fz, ref ROIs, indexInfo);
            GetROIsInfo(_ColdRois, fz, ref ROIs, indexInfo);
            if (_LungROI != null)
            {
                // Same conversion as GetROIsInfo, done inline for the single lung ROI.
                Rect rect = _LungROI.GetAnnRect();
                float fCenterX = Convert.ToSingle((rect.TopLeft.X + rect.BottomRight.X) * 0.5);
                float fCenterY = Convert.ToSingle((rect.TopLeft.Y + rect.BottomRight.Y) * 0.5);

                // X
                fCenterX = Convert.ToSingle((fCenterX * fusionPixel + volumeOriginX - curFusionView.fusionView.SpectVolume.OriginX) / curActivity.ReconedInst.PixelSpacing[1]);
                // Y
                fCenterY = Convert.ToSingle((fCenterY * fusionPixel + volumeOriginY - curFusionView.fusionView.SpectVolume.OriginY) / curActivity.ReconedInst.PixelSpacing[0]);


                ROIs.Add(new float[] { fCenterX, fCenterY, fz, Convert.ToSingle(rect.Width * 0.5 * fusionPixel) });
            }
            //转换并保存ROI到xml配置
            string ROIFile = curActivity.ContrastQuantitativeProcessUnit?.generateROIFile(ROIs, true);
            // The returned path is stored on the unit as ContrastROIFile. generateROIFile is
            // called with true here and with false in GenerateVOI.
            curActivity.ContrastQuantitativeProcessUnit.ContrastROIFile = ROIFile;
        }

        /// <summary>
        /// Appends one row per non-null ellipse. The rectangle center goes from fusion pixels to
        /// world mm (times fusion pixel, plus fusion origin), then to a SPECT index (minus SPECT
        /// origin, divided by SPECT spacing). For example, center 290.52 with 1 mm pixels, fusion
        /// origin -250, SPECT origin -256 and 4 mm spacing gives (290.52 − 250 + 256) / 4 = 74.13.
        /// A 37-pixel width gives a radius of 18.5 mm. ROIs is passed by ref so that a null list
        /// can be replaced.
        /// </summary>
        private void GetROIsInfo(List<NovelEllipseAnnoObject> list_roiObj, float fz, ref List<float[]> ROIs, FusionROIIndexInfo indexInfo)
        {
            if (list_roiObj == null)
            {
                return;
            }
            if (ROIs == null)
            {
                ROIs = new List<float[]>();
            }

            foreach (var item in list_roiObj)
            {
                if (item == null)
                {
                    continue;
                }

                Rect rect = item.GetAnnRect();//获取矩形坐标，融合上的坐标
                float fCenterX = Convert.ToSingle((rect.TopLeft.X + rect.BottomRight.X) * 0.5);
                float fCenterY = Convert.ToSingle((rect.TopLeft.Y + rect.BottomRight.Y) * 0.5);
                fCenterX = Convert.ToSingle((fCenterX * indexInfo.fFusionPixel + indexInfo.fFusionOriginX - indexInfo.fOriginX) / indexInfo.fPixelX);
                fCenterY = Convert.ToSingle((fCenterY * indexInfo.fFusionPixel + indexInfo.fFusionOriginY - indexInfo.fOriginY) / indexInfo.fPixelY);

                ROIs.Add(new float[] { fCenterX, fCenterY, fz, Convert.ToSingle(rect.Width * 0.5 * indexInfo.fFusionPixel) });
            }
        }

        /// <summary>
        /// Builds the quantitative ROI file from the 3D VOIs. Its rows have the same layout as the
        /// 2D rows, but each VOI uses its own Z index.
        /// </summary>
        private void GenerateVOI()
        {
            List<float[]> ROIs = new List<float[]>();
            GenerateVOIsInfo(_lstNovel3DVOIs, ref ROIs);

            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }
            //转换并保存ROI到xml配置
            string ROIFile = curActivity.ContrastQuantitativeProcessUnit?.generateROIFile(ROIs, false);
            // The returned path is stored on the unit as QuantitativeROIFile.
            curActivity.ContrastQuantitativeProcessUnit.QuantitativeROIFile = ROIFile;
        }

        /// <summary>
        /// World-mm centers become SPECT indices as (center − origin) / spacing: a VOI at X 40.52
        /// mm with origin -256 and 4 mm spacing gives 74.13. Radii are not read from the VOI
        /// objects. They come from _BkgROIDiam and _HotROIDiam, halved and listed in the order
        /// CreateVOI created the VOIs.
        /// </summary>
        private void GenerateVOIsInfo(List<Novel3DVOI> lstNovel3DVOIs, ref List<float[]> ROIs)
        {
            if (lstNovel3DVOIs == null)
            {
                return;
            }
            if (ROIs == null)
            {
                ROIs = new List<float[]>();
            }

            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            FusionView curFusionView = grid4FusionView.Children[0] as FusionView;

            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return;
            }

            // Here X uses PixelSpacing[1], Y uses PixelSpacing[0] and Z uses the slice thickness.
            float XSpace = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[1]);
            float YSpace = Convert.ToSingle(curActivity.ReconedInst.PixelSpacing[0]);
            float ZSpace = Convert.ToSingle(Utils2020.utils.getSliceThickness(curActivity.ReconedInst));
            float SpectVolumeOriginX = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginX);
            float SpectVolumeOriginY = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginY);
            float SpectVolumeOriginZ = Convert.ToSingle(curFusionView.fusionView.SpectVolume.OriginZ);

            List<float> ROIsDiam = new List<float>();
            // Background radius first, then the hot radii; for MPH that is 20, 5, 7.5 and 12.
            ROIsDiam.Add(Convert.ToSingle(_BkgROIDiam * 0.5));
            foreach (var item in _HotROIDiam)
            {
                ROIsDiam.Add((float)item * 0.5f);
            }

            int counter = 0;
            // counter advances only when a row is added, stepping through ROIsDiam alongside the
            // VOI list.
            foreach (var voi in lstNovel3DVOIs)
            {
                if (voi != null)
                {
                    //变换值在Instance中的位置(Index)和R
                    float fCenterX = Convert.ToSingle((voi.XCenterPos - SpectVolumeOriginX) / XSpace);
                    float fCenterY = Convert.ToSingle((voi.YCenterPos - SpectVolumeOriginY) / YSpace);
                    float fCenterZ = Convert.ToSingle((voi.ZCenterPos - SpectVolumeOriginZ) / ZSpace);
                    ROIs.Add(new float[] { fCenterX, fCenterY, fCenterZ, ROIsDiam[counter++] });
                }
            }

        }

        /// <summary>
        /// Fills the contrast table for the phantom detected. Only the standard-phantom path also
        /// redraws the lung relative-error curve.
        /// </summary>
        private void UpdateContrastResults()
        {
            bool bIsMph = false;
            SPECTContrastQuantitativeResults results;
            results = GetResults(ref bIsMph);
            if (!bIsMph)
            {
                UpdatePHContrastResults(results);
                UpdateLungErrorCurve(results.contrastQuantitativeResults.contrastResults.listRelativeError);
            }
            else
            {
                UpdateMPHContrastResults(results);
            }
        }

        /// <summary>
        /// Quantitative counterpart, choosing the standard or MPH rows the same way.
        /// </summary>
        private void UpdateQuantitativeResults()
        {
            bool bIsMph = false;
            SPECTContrastQuantitativeResults results;

            results = GetResults(ref bIsMph);
            if (!bIsMph)
            {
                UpdatePHQuantitativeResults(results);
            }
            else
            {
                UpdateMPHQuantitativeResults(results);
            }
        }

        /// <summary>
        /// Returns the unit's ScqResults and sets IsMPH from the unit. With no activity or no unit
        /// it returns null and leaves IsMPH as the caller set it.
        /// </summary>
        private SPECTContrastQuantitativeResults GetResults(ref bool IsMPH)
        {
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return null;
            }
            SPECTContrastQuantitativeProcessUnit unit = curActivity.ContrastQuantitativeProcessUnit;
            if (unit == null)
            {
                return null;
            }

            IsMPH = unit.IsMPHIn();
            return unit.ScqResults;
        }
        /// <summary>
        /// Values are written as text with two decimals, so 3.14159 shows as 3.14. The keys match
        /// ShowOrHidePHItem.
        /// </summary>
        private void UpdatePHContrastResults(SPECTContrastQuantitativeResults results)
        {
            ContrastValueTable.SetValueData("RelativeBackgroundChange13", results.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange13.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange17", results.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange17.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange22", results.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange22.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange28", results.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange28.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange37", results.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange37.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast13", results.contrastQuantitativeResults.contrastResults.fHotSphereContrast13.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast17", results.contrastQuantitativeResults.contrastResults.fHotSphereContrast17.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast22", results.contrastQuantitativeResults.contrastResults.fHotSphereContrast22.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast28", results.contrastQuantitativeResults.contrastResults.fHotSphereContrast28.ToString("F2"));
            ContrastValueTable.SetValueData("ColdSphereContrast28", results.contrastQuantitativeResults.contrastResults.fColdSphereContrast28.ToString("F2"));
            ContrastValueTable.SetValueData("ColdSphereContrast37", results.contrastQuantitativeResults.contrastResults.fColdSphereContrast37.ToString("F2"));
        }
        /// <summary>
        /// Reads the separate contrastQuantitativeResults_MPH block; the standard block is not used
        /// for MPH.
        /// </summary>
        private void UpdateMPHContrastResults(SPECTContrastQuantitativeResults results)
        {
            ContrastValueTable.SetValueData("HotSphereContrast10", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast10.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast15", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast15.ToString("F2"));
            ContrastValueTable.SetValueData("HotSphereContrast24", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast24.ToString("F2"));
            ContrastValueTable.SetValueData("ColdSphereContrast24", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fColdSphereContrast24.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange10", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange10.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange15", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange15.ToString("F2"));
            ContrastValueTable.SetValueData("RelativeBackgroundChange24", results.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange24.ToString("F2"));
        }
        /// <summary>
        /// Standard-phantom quantitative rows: percent deviation and mean concentration for the
        /// ground and for each hot sphere size.
        /// </summary>
        private void UpdatePHQuantitativeResults(SPECTContrastQuantitativeResults results)
        {
            QuantitativeValueTable.SetValueData("GroundPercentDeviation", results.contrastQuantitativeResults.quantitativeResults.fGroundPercentDeviation.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation13mm", results.contrastQuantitativeResults.quantitativeResults.fPercentDeviation13mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation17mm", results.contrastQuantitativeResults.quantitativeResults.fPercentDeviation17mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation22mm", results.contrastQuantitativeResults.quantitativeResults.fPercentDeviation22mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation28mm", results.contrastQuantitativeResults.quantitativeResults.fPercentDeviation28mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("MeanGroundConcentra", results.contrastQuantitativeResults.quantitativeResults.fMeanGroundConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean13mmConcentra", results.contrastQuantitativeResults.quantitativeResults.fMean13mmConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean17mmConcentra", results.contrastQuantitativeResults.quantitativeResults.fMean17mmConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean22mmConcentra", results.contrastQuantitativeResults.quantitativeResults.fMean22mmConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean28mmConcentra", results.contrastQuantitativeResults.quantitativeResults.fMean28mmConcentra.ToString("F2"));
        }
        /// <summary>
        /// Plots one cyan curve with one point per entry, with X starting at 1. For example, errors
        /// [2.0, -1.5, 0.3] become points (1, 2.0), (2, -1.5) and (3, 0.3). An empty list returns
        /// early and leaves the chart as it was.
        /// </summary>
        private void UpdateLungErrorCurve(List<float> listRelativeError)
        {
            if (listRelativeError.Count == 0)
            {
                return;
            }

            NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveChartInfo curveChartInfo;
            curveChartInfo = new NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveChartInfo();
            curveChartInfo.CurveTitle = "肺内造影相对误差曲线";
            curveChartInfo.XTitle = "帧";
            curveChartInfo.YTitle = "%";
            curveChartInfo.XScaleValue = 5;
            curveChartInfo.XSecScaleValue = 1;
            curveChartInfo.YScaleValue = 0.5f;
            curveChartInfo.YSecScaleValue = 0.1;
            curveChartInfo.XMinValue = 0;
            curveChartInfo.YMinValue = -50.0f;
            NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo curveInfo;
            curveInfo = new NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo();
            List<NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo> curveInfoList = new List<NovelMedical.Curves.Plotter.Base.NovelCurveStruct.NovelCurveInfo>();
            curveInfo.CurveColor = Brushes.Cyan;
            curveInfo.Name = "肺内造影相对误差曲线";

            List<PointC>  pointList = new List<PointC>();
            for (int counter = 0; counter < listRelativeError.Count; counter++)
            {
                PointC point = new PointC();
                point.X = Convert.ToDouble(counter + 1);
                point.Y = Convert.ToDouble(listRelativeError[counter]);
                pointList.Add(point);
            }
            curveInfo.CurvePointCollection = pointList;
            curveInfoList.Add(curveInfo);

            // The chart info and curve list are built anew on each call and handed to AddCurves.
            lungErrorCurve.AddCurves(curveInfoList, curveChartInfo);
        }
        /// <summary>
        /// MPH ground values go to the keys ending in MPH, so they do not overwrite the standard
        /// rows.
        /// </summary>
        private void UpdateMPHQuantitativeResults(SPECTContrastQuantitativeResults results)
        {
            QuantitativeValueTable.SetValueData("GroundPercentDeviationMPH", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fGroundPercentDeviation.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation10mm", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation10mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation15mm", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation15mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("PercentDeviation24mm", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation24mm.ToString("F2"));
            QuantitativeValueTable.SetValueData("MeanGroundConcentraMPH", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMeanGroundConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean10mmConcentra", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean10mmConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean15mmConcentra", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean15mmConcentra.ToString("F2"));
            QuantitativeValueTable.SetValueData("Mean24mmConcentra", results.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean24mmConcentra.ToString("F2"));
        }

        /// <summary>
        /// Returns the smallest of the CT slice thickness and the first CT instance's pixel
        /// spacings, or 1.0 when there is no activity. For example, a thickness of 1.25 with
        /// spacing [0.98, 0.98] gives 0.98. The comparison also takes a spacing that lies within
        /// 0.000001 above the current minimum.
        /// </summary>
        private float GetMinFusionPixelSize()
        {
            float fMinPixelSpacing = 1.0f;
            NovelQCSPECTContrastQuantitativeActivity curActivity = this.Activity as NovelQCSPECTContrastQuantitativeActivity;
            if (curActivity == null)
            {
                return fMinPixelSpacing;
            }

            double[] pixelSpacing = curActivity.CTSeries.GetInstanceAt(0)?.PixelSpacing;
            fMinPixelSpacing = Convert.ToSingle(Utils2020.utils.getSliceThickness(curActivity.CTSeries));
            foreach (var pixel in pixelSpacing)
            {
                if (Convert.ToSingle(pixel) - fMinPixelSpacing < 0.000001)
                {
                    fMinPixelSpacing = Convert.ToSingle(pixel);
                }
            }
            return fMinPixelSpacing;
        }
        #endregion Private function

        /// <summary>
        /// Forwards the chosen VOI name to SelectedVOI on the UI thread. An empty combo box or an
        /// empty name is ignored, while the "NULL" placeholder is forwarded like any other name.
        /// </summary>
        private void ComboBox_VOIChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.Items.Count == 0)
            {
                return;
            }

            string strRoiName = comboBox.SelectedValue.ToString();

            if (strRoiName == "")
                return;

            if (System.Threading.Thread.CurrentThread != this.Dispatcher.Thread)
            {
                this.Dispatcher.BeginInvoke(new ShowVOIDelegate(SelectedVOI), new object[] { strRoiName });
            }
            else
            {
                SelectedVOI(strRoiName);
            }
        }

        /// <summary>
        /// Asks the fusion controller to select the VOI with this name. Nothing happens when there
        /// is no FusionView or the controller cannot work with VOIs.
        /// </summary>
        private void SelectedVOI(string strRoiName)
        {
            NovelImageViewController fusionController = null;
            if (grid4FusionView.Children.Count == 0)
            {
                return;
            }
            FusionView curFusionView = grid4FusionView.Children[0] as FusionView;
            fusionController = curFusionView.fusionView.m_fusionController;
            if (fusionController == null)
            {
                return;
            }

            INovel3DVOIOperator op = fusionController as INovel3DVOIOperator;
            if(op == null) return;
            op.SetSelectedVOI(strRoiName);
        }

        /// <summary>
        /// Parameterless delegate used to queue work with Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void ShowDelegate();

        /// <summary>
        /// Carries the VOI name when SelectedVOI is queued onto the UI thread.
        /// </summary>
        public delegate void ShowVOIDelegate(string s);
    }
}
