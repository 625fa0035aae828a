/*
 * Holds a lock flag driven by incoming packets: any packet locks an unlocked semaphore, and only
 * an "UNLOCK" packet clears it.
 */
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Security
{
    class Semaphore : BaseOperator
    {
        //////////////////////////////////////////////////////////
        // work variable
        private bool _locked;

        //////////////////////////////////////////////////////////
        // Init operator : receive data, execute task
        public override void Init(IPacket p)
        {
            if (p != null)
            {
                // While locked, other packet types change nothing; an "UNLOCK" arriving while
                // unlocked still locks it.
                if (_locked)
                {
                    if (p.DataType() == "UNLOCK")
                        _locked = false;
                }
                else
                    _locked = true;

                // Each non-null packet is released whether or not the state changed; null input
                // leaves the flag untouched.
                p.Release();
            }
        }

        //////////////////////////////////////////////////////////
        // Work operator : no task needed
        public override void Work()
        {
        }

        //////////////////////////////////////////////////////////
        // Retrieve operator results (empty here)
        public override IPacket Result()
        {
            // No packet is ever produced, so callers always get null.
            return null;
        }
    }
}
