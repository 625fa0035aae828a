using System;
using System.Linq;

using Core.Models;
using Core.Utils.Types;

using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Interfaces;
using log4net;


namespace WorkFlow.Operators.Queues
{
    //pay special attention to Init, Work, and Result
    //the lifecyce of an Operator (outside of SEQ/PAR) is based on it's properties

    /// <summary>
    /// Keep the most "complete" frame, "complete" meaning the amount of images
    /// equal the total amoiut of cameras for the session.
    /// </summary>
    public class QueueMostRecentCompleteFrame : BaseOperator, IHasPacket
    {

        #region members
        private IPacket _current;
        private IPacket _MostComplete;

        //synricd points
        private int _numOfImagesInFrame;
        private SerializebleImageArray _siArr; //Using to identify frames dropped
        #endregion

        #region itestable implementation
        /// <summary>
        /// Set.
        /// </summary>
        /// <param name="p"></param>
        public override void Init(IPacket p)
        {
            if (p == null) return;
            // Only packets of this data type are kept; any other packet is released at once so its
            // reference is not held.
            if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                Ready();
                _current = p;
                return;
            }
            p.Release();
        }//Init
     
        /// <summary>
        /// Work.
        /// </summary>
        public override void Work()
        {
            if (_current != null)
            {
                _siArr = (_current.Data() as Pair<int, SerializebleImageArray>).second;
                if (_siArr != null)
                {
                    // A slot counts as filled unless its type is the "Null image" marker.
                    int numOfImagesInFrame = _siArr.images.Where(si => si.type != "Null image").Count();
                    // _numOfImagesInFrame holds the image count of the kept frame; a new frame
                    // replaces it only if it has at least as many images; the >= lets a later
                    // frame with an equal count win.
                    if (numOfImagesInFrame >= _numOfImagesInFrame)
                    {
                        //release old packet
                        if (_MostComplete != null) _MostComplete.Release();
                        _MostComplete = _current;
                        _numOfImagesInFrame = numOfImagesInFrame;
                    }
                    else
                    {
                        // The kept frame has more images, so this one is not held.
                        _current.Release();
                    }
                }
            }//if
        }//Work   
  
        //IHasPacket
        /// <summary>
        /// Get packet.
        /// </summary>
        /// <returns></returns>
        public IPacket Packet()
        {
            // The reference count goes up by one for each caller, so every caller that gets the
            // packet is responsible for releasing it.
            if(_MostComplete!=null) _MostComplete.IncRefCountBy(1);
            return _MostComplete;
        }

        //this method isn't required given that we are working with exposing a Packet object
        /// <summary>
        /// Result.
        /// </summary>
        /// <returns></returns>
        public override IPacket Result()
        {
            return null;
        }
        #endregion
    }//QueueMostRecentCompleteFrame
}//Queues
