/*
 * Runs a four-step SPECT contrast and quantitative check: it loads projection, reconstructed and
 * CT inputs into one shared process unit, asks the panel to add ROIs and suspends, then runs the
 * contrast and quantitative calculations and sends their results to the panel. The step index in
 * DataProcessingStep matches the order of the steps added in the constructor. Panel commands
 * re-run step 2 or 3. A data flow on the "UID11" input starts again from step 0. When that input
 * arrives after the activity is complete, it sets bDataChangedAndRecalc, which makes step 1 return
 * -1 after its suspend.
 */
using AlgorithCSWrapper;
using NovelAnnoModule;
using NovelGeneralActivity;
using NovelImageControllerNS;
using NovelImageObjectNS;
using NovelProtocolInterface;
using NovelQCSPECTContrastQuantitativeActivityNS;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// Command IDs shared with the panel: the activity sends the update and ROI IDs through
    /// UpdatePanel and reacts to the two ReCalc IDs in OnCustomPanelCommand.
    /// </summary>
    public class ContrastQuantitativeDefine
    {
        public const string UpdateImage = "Update_Image";
        public const string AddROI = "AddROI";
        public const string CalcContrast = "CalcContrast";
        public const string CalcQuantitative = "CalcQuantitative";
        public const string ReCalcContrast = "ReCalcContrast";
        public const string ReCalcQuantitative = "ReCalcQuantitative";
        public const string UpdateContrastResults = "UpdateContrastResults";
        public const string UpdateQuantitativeResults = "UpdateQuantitativeResults";
    }

    public class NovelQCSPECTContrastQuantitativeActivity : NovelGeneralActivity.NovelGeneralActivity
    {
        public override string ActivityName
        {
            get
            {
                return "NovelQCSPECTContrastQuantitativeActivity";
            }
        }

        private NovelInstance m_instReconed = null;
        private NovelInstance m_instProj = null;
        /// <summary>
        /// Only replaced by a series with more than one instance, so a rejected input leaves any
        /// earlier series in place.
        /// </summary>
        private NovelSeries m_ctSeries = null;
        private SPECTContrastQuantitativeProcessUnit m_processUnit = new SPECTContrastQuantitativeProcessUnit();
        /// <summary>
        /// Set by OnDataFlowTurnOn when data arrives on a complete activity, cleared at step 0, and
        /// read at step 1 after Suspend returns.
        /// </summary>
        private bool bDataChangedAndRecalc = false;

        public NovelInstance ReconedInst { get { return m_instReconed; } }
        public NovelInstance ProjectionInst { get { return m_instProj; } }
        public NovelSeries CTSeries { get { return m_ctSeries; } }
        public SPECTContrastQuantitativeProcessUnit ContrastQuantitativeProcessUnit { get { return m_processUnit; } }

        public NovelQCSPECTContrastQuantitativeActivity() : base()
        {
            // The order matters because DataProcessingStep switches on the index: LoadImage is 0
            // and CalcQuantitative is 3.
            _activityProcessingStep.Add(new ActivityProcessingStep("LoadImage"));
            _activityProcessingStep.Add(new ActivityProcessingStep("CreateROI"));
            _activityProcessingStep.Add(new ActivityProcessingStep("CalcContrast"));
            _activityProcessingStep.Add(new ActivityProcessingStep("CalcQuantitative"));
        }

        /// <summary>
        /// The panel is only created when base initialisation returns 0; any other code is passed
        /// back unchanged.
        /// </summary>
        public override int Init()
        {
            int nRet = base.Init();

            if (nRet == 0)
            {
                _ActivityDisplayWidget = new NovelQCContrastQuantitativePanel();
                _ActivityDisplayWidget.Activity = this;
            }

            return nRet;
        }

        public override void Uninit()
        {
            m_processUnit.UnLoad();
        }

        protected override int DataProcessingStep()
        {
            switch (_currentProcessingStepIndex)
            {
                case 0:
                    // Cleared here so that a normal run through step 1 is not cut short by an
                    // earlier data change.
                    bDataChangedAndRecalc = false;
                    if (Inputers.Count > 0)
                    {
                        // A missing input or a body of another type gives null, which blocks the
                        // load below.
                        m_instProj = Inputers[0]?.DataSource?.DataBody as NovelInstance;
                    }

                    if (Inputers.Count > 1)
                    {
                        // Only the first instance of the reconstructed list is used. An empty list
                        // gives null, like a missing one, so the load below is skipped.
                        m_instReconed = (Inputers[1]?.DataSource?.DataBody as List<NovelInstance>)?.FirstOrDefault();
                    }

                    if (Inputers.Count > 2)
                    {
                        NovelSeries ctSer = Inputers[2]?.DataSource?.DataBody as NovelSeries;
                        // A null series makes the lifted comparison false, so it is skipped; a
                        // series with exactly one instance is rejected too.
                        if (ctSer?.GetInstanceCount() > 1)
                            m_ctSeries = ctSer;
                    }

                    // The process unit gets data only when all three inputs exist; otherwise the
                    // step still ends through the base call.
                    if (m_instProj != null && m_instReconed != null && m_ctSeries != null)
                    {
                        m_processUnit.SetInputProjData(m_instProj);
                        m_processUnit.SetInputSpectData(m_instReconed);
                        // Only the first CT instance is handed to the process unit.
                        m_processUnit.SetInputCTData(m_ctSeries.GetInstanceAt(0));

                        if (m_instReconed != null && m_instProj != null && m_ctSeries != null)
                            ActivityDisplayWidget.UpdatePanel(ContrastQuantitativeDefine.UpdateImage);
                    }
                    break;
                case 1:
                    ActivityDisplayWidget.UpdatePanel(ContrastQuantitativeDefine.AddROI);

                    // Waits for the user to place ROIs; on resume, a data change that happened in
                    // the meantime returns -1 and skips the base call.
                    Suspend();

                    if (bDataChangedAndRecalc)
                        return -1;
                    break;
                case 2:
                    var panel = (this._ActivityDisplayWidget as NovelQCContrastQuantitativePanel);
                    // A false panel flag lets this step pass without calculating.
                    if (panel.CalcContrast)
                    {
                        // true selects the contrast calculation and false the quantitative one;
                        // results are pushed to the panel only when Calculate reports success.
                        if (m_processUnit.Calculate(true))
                        {
                            ActivityDisplayWidget.UpdatePanel(ContrastQuantitativeDefine.UpdateContrastResults);
                        }
                    }
                    break;
                case 3:
                    panel = (this._ActivityDisplayWidget as NovelQCContrastQuantitativePanel);
                    if (panel.CalcQuantitative)
                    {
                        if (m_processUnit.Calculate(false))
                        {
                            ActivityDisplayWidget.UpdatePanel(ContrastQuantitativeDefine.UpdateQuantitativeResults);
                        }
                    }
                    break;
            }

            return base.DataProcessingStep();
        }

        /// <summary>
        /// The ellipse is bounded by the point and the point offset by dDiam on both axes, e.g.
        /// (10,20) with 30 gives (40,50); the cast gives null if the controller returns another
        /// annotation type.
        /// </summary>
        protected NovelEllipseAnnoObject CreateROI(NovelImageController imageController, Point point, double dDiam, Color color)
        {
            NovelAnnoObject annoObject = imageController.AnnoController.AddAnnoObject(eAnnoType.eAnnoAnno_Ellipse, new Point[] { point, new Point(point.X + dDiam, point.Y + dDiam) });
            annoObject.AnnoColor = color;
            annoObject.IsLockedAnnoSize = true;
            annoObject.IsSelectedAnno = false;
            return annoObject as NovelEllipseAnnoObject;
        }

        /// <summary>
        /// The two checks are independent, and the base handler runs after either one.
        /// </summary>
        public override int OnCustomPanelCommand(string strCommandID, object value)
        {
            if (strCommandID == ContrastQuantitativeDefine.ReCalcContrast)
            {
                // A complete activity is continued as a whole rather than restarted at a step.
                if (ActivityState == eActivityStateType.eActivityState_Complete)
                    ContinueByActivity(this);
                else
                    RestartStep(2);
            }

            if (strCommandID == ContrastQuantitativeDefine.ReCalcQuantitative)
            {
                if (ActivityState == eActivityStateType.eActivityState_Complete)
                    ContinueByActivity(this);
                else
                    RestartStep(3);
            }

            return base.OnCustomPanelCommand(strCommandID, value);
        }

        public override void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            if (inputer == null)
                return;
            if (inputer.InterfaceUID == "UID11")
            {
                // On a complete activity, the index is reset and the flag set without a restart
                // call, so the next run aborts at step 1 after loading the new data.
                if(ActivityState == eActivityStateType.eActivityState_Complete)
                {
                    _currentProcessingStepIndex= 0;
                    bDataChangedAndRecalc = true;
                }
                else
                {
                    bDataChangedAndRecalc = false;
                    RestartStep(0);
                }      
            }

            base.OnDataFlowTurnOn(inputer);
        }
    }
}
