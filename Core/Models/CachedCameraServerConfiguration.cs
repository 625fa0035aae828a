/*
 * Keeps an undo history of camera server configurations as a stack of binary-serialized snapshots.
 * Reset sets the current configuration, clears the history and pushes that configuration as the
 * first snapshot. Add pushes further snapshots while CanAdd is true, and Undo pops the newest
 * snapshot and makes its deserialized copy the current one. Because snapshots are stored as bytes,
 * a popped snapshot becomes a new object graph rather than an instance that was passed to Add.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Core.Models
{
    public class CachedCameraServerConfiguration
    {
        /// <summary>
        /// Capacity of the history; once reached, Add drops every snapshot except the oldest before
        /// pushing.
        /// </summary>
        private const int MAX_STACK_COUNT = 1000;
        private Stack<byte[]> _stack;
        private Types.CameraServerConfiguration _current;
        private BinaryFormatter _formatter;

        public CachedCameraServerConfiguration()
        {
            _stack = new Stack<byte[]>(MAX_STACK_COUNT);
            _formatter = new BinaryFormatter();
            this.CanAdd = true;

        }

        public void Reset(Types.CameraServerConfiguration config)
        {
            this.CanAdd = true;
            _stack.Clear();
            _current = config;
            // The initial configuration is the bottom snapshot, so repeated Undo calls end on a
            // copy of it.
            this.Add(_current);
        }

        public bool Initialized
        {
            get { return !(_current == null); }
        }

        /// <summary>
        /// When false, Add ignores its argument; Reset sets it back to true.
        /// </summary>
        public bool CanAdd { get; set; }

        public Types.CameraServerConfiguration Current
        {
            get { return _current; }
        }

        private Types.CameraServerConfiguration DeserializeConfig(byte[] serializedConfig)
        {
            using (var stream = new MemoryStream(serializedConfig))
            {
                return (Types.CameraServerConfiguration)_formatter.Deserialize(stream);
            }
        }
        private byte[] SerializeConfig(Types.CameraServerConfiguration config)
        {
            using (var stream = new MemoryStream())
            {
                _formatter.Serialize(stream, config);
                return stream.ToArray();
            }
        }

        public void Add(Types.CameraServerConfiguration config)
        {
            if (this.CanAdd)
            {
                // ElementAt walks a Stack from top to bottom, so index Count-1 is the oldest
                // snapshot. Example: with 1000 entries only the oldest survives, the new one is
                // pushed on top, and 2 remain.
                if (_stack.Count >= MAX_STACK_COUNT)
                {
                    var stackCopy = _stack.ElementAt(_stack.Count-1);
                    _stack.Clear();
                    _stack.Push(stackCopy);
                }

                _stack.Push(this.SerializeConfig(config));
            }
        }

        public Types.CameraServerConfiguration Undo()
        {
            if (_stack.Any())
            {
                // Current changes only here and in Reset, never in Add; on an empty stack the
                // previous Current is returned unchanged.
                _current = this.DeserializeConfig(_stack.Pop());
            }
            
            return _current;
        }
    }
}
