// Stand-in for the host's activity framework (NovelGeneralActivity): the display-widget
// interface and the step engine that runs an activity's processing steps on a worker thread.
using System.Collections.Generic;
using System.Threading;
using NovelProtocolInterface;

namespace NovelGeneralActivity
{
    /// <summary>
    /// An activity of the host.
    /// </summary>
    public interface INovelActivity
    {
    }

    /// <summary>
    /// The panel that shows an activity.
    /// </summary>
    public interface INovelActivityDisplayWidget
    {
        INovelActivity Activity { get; set; }

        string Title { get; set; }

        void Show(bool bShow);

        void UpdatePanel(string updateContent = "");
    }

    /// <summary>
    /// State of an activity's step engine.
    /// </summary>
    public enum eActivityStateType
    {
        ACTIVITY_STATE_IDLE,
        ACTIVITY_STATE_RUNNING,
        ACTIVITY_STATE_WAIT_USER,
        eActivityState_Complete
    }

    /// <summary>
    /// One named processing step.
    /// </summary>
    public class ActivityProcessingStep
    {
        public string Name { get; }

        public ActivityProcessingStep(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The host's step engine. A pass runs on one worker thread and calls DataProcessingStep for
    /// the current step index; the index goes on by one after each call unless the call moved it,
    /// a negative return ends the pass, and after the last step the activity is complete.
    /// </summary>
    public class NovelGeneralActivity : INovelActivity
    {
        #region Fields
        protected List<ActivityProcessingStep> _activityProcessingStep = new List<ActivityProcessingStep>();
        protected int _currentProcessingStepIndex = 0;
        protected INovelActivityDisplayWidget _ActivityDisplayWidget = null;

        private readonly List<INovelActivityDataInputer> m_inputers = new List<INovelActivityDataInputer>();
        private readonly object m_lock = new object();
        private eActivityStateType m_state = eActivityStateType.ACTIVITY_STATE_IDLE;
        private bool m_bPassRunning = false;
        private bool m_bResumed = false;
        private bool m_bIndexMoved = false;
        #endregion

        #region Properties
        public virtual string ActivityName
        {
            get { return "NovelGeneralActivity"; }
        }

        public INovelActivityDisplayWidget ActivityDisplayWidget
        {
            get { return _ActivityDisplayWidget; }
        }

        /// <summary>
        /// The inputs, filled by the host.
        /// </summary>
        public List<INovelActivityDataInputer> Inputers
        {
            get { return m_inputers; }
        }

        public eActivityStateType ActivityState
        {
            get
            {
                lock (m_lock)
                {
                    return m_state;
                }
            }
        }
        #endregion

        #region Methods
        public virtual int Init()
        {
            return 0;
        }

        public virtual void Uninit()
        {
        }

        /// <summary>
        /// Runs the step at _currentProcessingStepIndex; a negative return ends the pass.
        /// </summary>
        protected virtual int DataProcessingStep()
        {
            return 0;
        }

        /// <summary>
        /// Waits for the user: blocks the worker until the activity is resumed.
        /// </summary>
        protected void Suspend()
        {
            lock (m_lock)
            {
                m_state = eActivityStateType.ACTIVITY_STATE_WAIT_USER;
                m_bResumed = false;
                while (!m_bResumed)
                {
                    Monitor.Wait(m_lock);
                }
                m_state = eActivityStateType.ACTIVITY_STATE_RUNNING;
            }
        }

        /// <summary>
        /// Moves the index to nStep; a waiting pass goes on there, and with no pass one starts.
        /// </summary>
        protected void RestartStep(int nStep)
        {
            lock (m_lock)
            {
                _currentProcessingStepIndex = nStep;
                m_bIndexMoved = true;
                if (m_state == eActivityStateType.ACTIVITY_STATE_WAIT_USER)
                {
                    Resume();
                }
                else if (!m_bPassRunning)
                {
                    StartPass();
                }
            }
        }

        /// <summary>
        /// Resumes a waiting activity, or runs a completed one again from the first step.
        /// </summary>
        public void ContinueByActivity(INovelActivity activity)
        {
            lock (m_lock)
            {
                if (m_state == eActivityStateType.ACTIVITY_STATE_WAIT_USER)
                {
                    Resume();
                }
                else if (m_state == eActivityStateType.eActivityState_Complete)
                {
                    _currentProcessingStepIndex = 0;
                    StartPass();
                }
            }
        }

        public virtual int OnCustomPanelCommand(string strCommandID, object value)
        {
            return 0;
        }

        /// <summary>
        /// New input: starts a pass when none is running or waiting and a step remains.
        /// </summary>
        public virtual void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            lock (m_lock)
            {
                if (!m_bPassRunning && _currentProcessingStepIndex >= 0
                    && _currentProcessingStepIndex < _activityProcessingStep.Count)
                {
                    StartPass();
                }
            }
        }

        /// <summary>
        /// Called under m_lock.
        /// </summary>
        private void Resume()
        {
            m_bResumed = true;
            Monitor.PulseAll(m_lock);
        }

        /// <summary>
        /// Called under m_lock.
        /// </summary>
        private void StartPass()
        {
            m_bPassRunning = true;
            m_state = eActivityStateType.ACTIVITY_STATE_RUNNING;
            Thread worker = new Thread(RunPass);
            worker.IsBackground = true;
            worker.Start();
        }

        private void RunPass()
        {
            while (true)
            {
                int nStep;
                lock (m_lock)
                {
                    nStep = _currentProcessingStepIndex;
                    if (nStep < 0 || nStep >= _activityProcessingStep.Count)
                    {
                        m_state = eActivityStateType.eActivityState_Complete;
                        m_bPassRunning = false;
                        return;
                    }
                    m_bIndexMoved = false;
                }

                int nRet = DataProcessingStep();

                lock (m_lock)
                {
                    if (nRet < 0)
                    {
                        m_state = eActivityStateType.ACTIVITY_STATE_IDLE;
                        m_bPassRunning = false;
                        return;
                    }
                    if (!m_bIndexMoved && _currentProcessingStepIndex == nStep)
                    {
                        _currentProcessingStepIndex++;
                    }
                }
            }
        }
        #endregion
    }
}
