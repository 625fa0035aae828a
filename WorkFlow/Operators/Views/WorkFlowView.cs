using log4net;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;

namespace WorkFlow.Operators.Views
{
    /// <summary>
    /// Hands each packet to the view of the program set through Set (IWorkFlowView), e.g. the
    /// decoded camera images to the panorama view and the thumbnails; Result returns the packet
    /// unchanged.
    /// </summary>
    public class WorkFlowView : BaseOperator, IHasWorkFlowView, IOperatorModifiable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WorkFlowView));

        private IPacket _p;
        private IWorkFlowView _workFlowView = null;

        public override void Init(IPacket p)
        {
            if (log.IsDebugEnabled) log.Debug("Init");

            // A null packet is ignored, as NOP does.
            if (p != null)
            {
                _p = p;
                Ready();
            }
        }

        public override void Work()
        {
            if (log.IsDebugEnabled) log.Debug("Work");

            if (_workFlowView != null)
                _workFlowView.SetWorkFlowResult(_p);
        }

        public override IPacket Result()
        {
            return _p;
        }

        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IWorkFlowView))
                _workFlowView = (IWorkFlowView)(object)obj;
        }
    }
}
