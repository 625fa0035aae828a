using System;
using System.Collections.Generic;
using System.Linq;

namespace WorkFlow.Schedulers
{
    using WorkFlow.Interfaces;
    using WorkFlow.DataStructures;
    using WorkFlow.Operators.GraphOperators;

    public class NodeDepthScheduler<S, T> : IScheduler where S : ISchedulable where T : IAbstractTask, new()
    {
        // the object to hold the lock
        object _lock = new object();
        // cache for elements as they come in
        List<ISchedulable> _list;

        // reference to the graph being analysed, so vertices can be pushed in order of depth
        private Graph<VertexOperator, Edge<VertexOperator>> _graph;

        // the queue that will serialise the vertices that are pulled greedily from the graph
        private FIFOScheduler<S, T> _queue;

        // list to cache the vertices as they are pulled from the graph
        private List<VertexOperator> _nodeList;

        // list to keep track of elements that have been deleted from the cache
        private List<int> _deleted;

        // keeps product of type node ordering
        private int _currentDepth;
        public int _maxDepth;

        public NodeDepthScheduler()
        {
            _list = new List<ISchedulable>();
            _queue = new FIFOScheduler<S, T>();
            _deleted = new List<int>();
            _currentDepth = 0;
            
        }

        public void AddGraph(Graph<VertexOperator, Edge<VertexOperator>> graph)
        {
            _graph = graph;
            _nodeList = _graph.Vertices();
            
            // establish the maximum depth so the iterator knows where it is going to start
            _maxDepth = _graph.Depth();
        }



        public bool Next()
        {

            lock (_lock)
            {

                // Depth counts down from _maxDepth to 0 and then wraps back to _maxDepth. Starting
                // from 0, the first call goes to -1 and so releases the deepest level first.
                _currentDepth--;
                if (_currentDepth < 0)
                {
                    _currentDepth = _maxDepth;
                }

                // reset list
                _deleted.Clear();
                // iterate over all the cached vertices to order them by their depth
                for (int i = 0; i != _list.Count; i++)
                {
                    
                    // Every cached element must be a VertexOperator that casts to Vertex, or this
                    // throws while the lock is held.
                    if (((Vertex)(VertexOperator)_list[i]).Depth() == _currentDepth)
                    {
                        // add the vertex to the FIFO priority queue
                        _queue.Insert(_list[i]);
                        _deleted.Add(i);
                    }
                    
                }

                /*
                 * This section first checks that something was changed, then removes all elements, starting at the last, each time the ordering changes,
                 * this is neccessary as the elements after the removed element will shift by one
                 */ 
                if (_deleted.Count > 0)
                {
                    // Indices are removed highest first so the earlier ones stay valid. With
                    // indices 1 and 3, removing 3 first leaves index 1 unchanged.
                    for (int i = _deleted.Count-1; i != -1  ; i--)
                    {
                        _list.RemoveAt(_deleted[i]);

                    }
                }
                else
                {
                    // False means no cached element sat at this depth, but later calls still move
                    // on to the other levels.
                    return false;
                }
             

            }

            return true;
        }

        public void Insert(ISchedulable element)
        {
            // inserts element to cached list
            lock (_lock)
            {
                _list.Add(element);
            }
        }

        public IAbstractTask Extract()
        {
            // calls the FIFO based Extract Method in priority queue, which locks on its own; it
            // blocks until a task arrives, so it must not hold _lock that Insert and Next need.
            return _queue.Extract();
        }

        // looks at next element in priority queue
        public IAbstractTask Peek()
        {

            lock (_lock)
            {
                return _queue.Peek();
            }
       
        }

        public int Count()
        {
            // The count covers only released tasks, not elements still cached by depth.
            return _queue.Count();
        }

        public void Interrupt()
        {

        }

        public void Resume()
        {

        }
    }
}
