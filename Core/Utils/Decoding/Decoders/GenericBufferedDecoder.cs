/*
 * Keeps one BufferedBitmapJPGDecoder per key and queues jobs for a batch with Prepare. Decode runs
 * the batch through the PARALLEL implementation's Invoke. Result returns the jobs, whose
 * LordeTec() then gives each decoder's output. Reset empties the queue but keeps the decoders and
 * their caches.
 */
using System;
using System.Collections.Generic;

using Core.Utils.Types;
using Core.Utils.Decoding.Interfaces;
using Core.Utils.ParallelProcessing;
using System.Drawing;

namespace Core.Utils.Decoding.Decoders
{
	public class GenericBufferedDecoder<KEY, PARALLEL> : IDecoder<KEY>, IDisposable
        where PARALLEL : IParallelProcess, new()
	{
        private List<DecodeJob>                         _jobs;
        
        //Key decoder
        private Dictionary<KEY, BufferedBitmapJPGDecoder>   _decoders;
        private PARALLEL _parallel;

        public GenericBufferedDecoder ()
		{
            _decoders = new Dictionary<KEY, BufferedBitmapJPGDecoder>();
            _jobs = new List<DecodeJob>();
            // default(PARALLEL) is non-null only when PARALLEL is a value type, and then that
            // default is used. Reference types are constructed with new.
            _parallel = (default(PARALLEL) != null) ? default(PARALLEL) : new PARALLEL();
        }

        private void Decode(DecodeJob j)
        {
            j.decoder.Decode(j.size, j.im);
        }

        public void Decode()
		{
            List<Action> _actions = new List<Action>();

            foreach (DecodeJob j in _jobs)
            {
                // Since C# 5 each foreach iteration has its own j, so every action captures its
                // own job.
                _actions.Add(() => { Decode(j); });
            }

            _parallel.Invoke(_actions.ToArray());
		}

		public void Reset()
		{
			_jobs.Clear ();
		}

        public void Prepare(KEY key, SerializebleImage im)
		{
            lock (_decoders)
            {
                if (!_decoders.ContainsKey(key))
                    _decoders.Add(key, new BufferedBitmapJPGDecoder());

                // The job is queued with an empty size, so the decoder falls back to its initial
                // size after its first frame.
                _jobs.Add(new DecodeJob(im, new Size(0,0), _decoders[key]));

            }
		}

        public void Dispose()
        {
            foreach (KeyValuePair<KEY, BufferedBitmapJPGDecoder> value in _decoders)
            {
                value.Value.Dispose();

                // Keys that implement IDisposable are disposed along with their decoders.
                IDisposable dispoableValue        = value.Key as IDisposable;

                if (dispoableValue != null)
                    dispoableValue.Dispose();
            }

            _decoders.Clear();
            _decoders = new Dictionary<KEY, BufferedBitmapJPGDecoder>();
        }

        public List<DecodeJob> Result()
        {
            return _jobs;
        }
	}
}
