/*
 * Holds a graph of operator vertices plus the services every workflow shares: operator lookup by
 * interface, id or vertex data, a locked packet queue, and a string-keyed configuration map. Graph
 * files can later be merged in or removed through GraphBuilder, with the loaded-file list and
 * edge-count map kept across calls. Subclass constructors call RootNode to find the entry vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;
using System.Runtime.CompilerServices;
using WorkFlow.DataStructures;

using WorkFlow.Interfaces;
using log4net.Repository.Hierarchy;

namespace WorkFlow.WorkFlows
{
    public class BaseWorkFlow<VERTEX, EDGE> : IBaseWorkFlow<VERTEX, EDGE>
         where VERTEX : IVertex, IVertexOperator, new()
        where EDGE : IEdge, new()
    {
        protected Graph<VERTEX, EDGE> _graph;
        protected Queue<IPacket> _queue;
        protected List<string> _graphFiles;

        /// <summary>
        /// The same instance is passed to every Merge and Remove, so state recorded by one call is
        /// visible to later ones.
        /// </summary>
        private Dictionary<EDGE, int> _edgeCount;
        private readonly IWorkflowServiceProvider _serviceProvider;
        private Dictionary<string, object> _configuration;

        public BaseWorkFlow(Graph<VERTEX, EDGE> graph, IWorkflowServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _graph = graph;
            _graphFiles = new List<string>();
            _queue = new Queue<IPacket>();
            _edgeCount = new Dictionary<EDGE, int>();
            _configuration = new Dictionary<string, object>();
        }

        public void Dispose()
        {
            // Builds the list first and then disposes each operator whose runtime type implements
            // IDisposable, in the order Vertices() yields them.
            List<IDisposable> disposables = this.GetOperatorsByInterface<IDisposable>().Cast<IDisposable>().ToList();

            foreach (var d in disposables)
                d.Dispose();
        }

        public List<IBaseOperator> GetOperatorsByInterface<TYPE>() 
        {
            // Tests the operator's runtime type, so an operator matches when its class, a base
            // class or an interface is assignable to TYPE.
            return _graph.Vertices().Select(v=>v.getBaseOperator()).Where(b=> typeof(TYPE).IsAssignableFrom(b.GetType())).ToList();
        }

        public IBaseOperator GetOperatorById(string id)
        {
            var result = _graph.Vertices().Select(v => v.getBaseOperator()).Where(b => b.Id.Equals(id)).ToList();

            // Yields a result only for exactly one match; both no match and duplicate ids return
            // null.
            if (result.Count == 1)
                return result.First();
            return null;
        }

        public List<IBaseOperator> GetOperatorsByFullyQualifiedName(string fqname)
        {
            // Compares against each vertex's Data() cast to string and returns the operators of
            // every matching vertex.
            return _graph.Vertices().Where(v => fqname == (string)v.Data()).Select(v => v.getBaseOperator()).ToList();
        }
      
        protected  IVertexOperator RootNode()
        {
            List<VERTEX> rootNodes = _graph.RootVertices();
            // Zero roots or more than one both print an error and return null, leaving the
            // subclass without an entry vertex.
            if (rootNodes.Count() == 1)
            {
                return rootNodes.First();
            }
            else
            {
                System.Console.WriteLine("Error at Detecting Rootnodes");
                return null;
            }
        }

  

        public IGraph<VERTEX, EDGE> Graph()
        {
            return _graph;
        }

        /// <summary>
        /// Synchronized on this instance and also locked on the queue, the same lock fetch takes,
        /// so enqueue and dequeue never overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual  void Insert(IPacket packet)
        {
            lock (_queue)
            {
                _queue.Enqueue(packet);
            } 
        }

        public virtual IPacket fetch()
        {
            lock (_queue)
            {
                // An empty queue returns null instead of throwing.
                if (_queue.Count() > 0)
                {
                    return _queue.Dequeue();
                }
                return null;
            }
        }

        public void AppendGraph(string filename)
        {
            // A filename already recorded is skipped without calling Merge again.
            if (!_graphFiles.Contains(filename))
            {
                _graphFiles.Add(filename);
                var builder = new GraphBuilder<VERTEX, EDGE>(_serviceProvider);
                builder.Merge(_graph, filename, _edgeCount);
            }
        }

        public void RemoveGraph(string filename)
        {
            // Names never appended are ignored.
            if (_graphFiles.Contains(filename))
            {
                _graphFiles.Remove(filename);
                var builder = new GraphBuilder<VERTEX, EDGE>(_serviceProvider);
                builder.Remove(_graph, filename, _edgeCount);
            }
        }

        public bool HasGraph(string filename)
        {
            return _graphFiles.Contains(filename);
        }

        public object GetConfig(string key)
        {
            if (_configuration.ContainsKey(key))
            {
                return _configuration[key];
            }
            return null;
        }

        public void SetConfig(string key, object val)
        {
            _configuration[key] = val; 
        }

        public void ReplaceInGraph(string xml)
        {
            // Unlike AppendGraph and RemoveGraph, this leaves the file list untouched, so HasGraph
            // answers as before.
            var builder = new GraphBuilder<VERTEX, EDGE>(_serviceProvider);
            builder.Replace(_graph, xml);
        }

        public IDictionary<string, object> GetConfiguration()
        {
            // Returns the live dictionary, not a copy, so changes made through it show up in
            // GetConfig.
            return this._configuration;
        }
    }
}
