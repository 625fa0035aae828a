/*
 * Keeps a graph as two linked structures: a list of edge objects, and each vertex's own adjacency
 * list. AddEdge with two vertices updates both, but AddEdge(EDGE) only appends to the edge list.
 * Roots are vertices that no edge object points at. Prune uses that and the adjacency lists to
 * drop isolated vertices. Vertices() and Edges() hand out the live lists, so a caller's changes
 * alter the graph itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using WorkFlow.Interfaces;

namespace WorkFlow.DataStructures
{
	public class Graph<VERTEX, EDGE> : IGraph<VERTEX, EDGE>
		where VERTEX : IVertex, new()
		where EDGE : IEdge, new()
	{
		public string Name { get; set; }
		private List<VERTEX> _vertices;
		private List<EDGE> _edges;

		public Graph()
		{
			_edges = new List<EDGE>();
			_vertices = new List<VERTEX>();
		}

		public void AddVertex(VERTEX v)
		{
			_vertices.Add(v);
		}

		public void AddEdge(EDGE edge)
		{
			_edges.Add(edge);
		}

		public void AddEdge(VERTEX from, VERTEX to)
		{
			var edge = new EDGE();
			edge.Construct(from, to);

			from.AddEdge(to);
			this.AddEdge(edge);
		}
		public void AddEdge(VERTEX from, VERTEX to, int OrderIdx)
		{
			var edge = new EDGE();
			edge.Construct(from, to);
			// Only vertices that take ordered edges get OrderIdx; for any other vertex the index
			// is dropped.
			if (from is IHasOrderedEdge)
			{
				(from as IHasOrderedEdge).AddEdge(to, OrderIdx);
			}
			else
			{
				from.AddEdge(to);
			}			
			this.AddEdge(edge);
		}

		public List<VERTEX> Vertices()
		{
			return _vertices;
		}

		public List<EDGE> Edges()
		{
			return _edges;
		}

		public int Depth()
		{
			// Gives the largest Depth() among vertices; on an empty graph Last() throws
			// InvalidOperationException.
			return _vertices.OrderBy(v => v.Depth()).Last().Depth();
		}

		public List<VERTEX> RootVertices()
		{
			// A vertex counts as a root when it is not the To end of any edge object, so a vertex
			// with only outgoing edges is a root too.
			return _vertices.Except(_edges.Select(e => e.To()).Distinct().Cast<VERTEX>()).ToList();
		}

		public VERTEX VertexById(string id)
		{
			foreach (var entry in _vertices)
			{
				var indexOfVertex = entry.Id();
				if (indexOfVertex == id)
				{
					return entry;
				}
			}
			// Returns the first vertex with a matching Id, or default (null for a class) when none
			// matches.
			return default(VERTEX);
		}

		public void RemoveEdge(IVertex from, IVertex to)
		{
			// List.Remove drops only the first matching adjacency entry, while RemoveAll below
			// drops every edge object with these endpoint Ids.
			from.Edges().Remove(to);
			_edges.RemoveAll(e => e.From().Id() == from.Id() && e.To().Id() == to.Id());
		}

		public void RemoveVertex(VERTEX v)
		{
			// Only the vertex list changes; edge objects and adjacency lists that mention v are
			// left as they are.
			_vertices.Remove(v);
		}

		public void Prune()
		{
			var tmp = _vertices.Where(v => v.Edges().Cast<VERTEX>().Count() == 0).ToList();
			var leafs = RootVertices();
			// Removable means isolated: no outgoing adjacency and no incoming edge object.
			var removeable = tmp.Intersect(leafs).ToList();

			foreach (var entry in removeable)
			{
				if (entry is IDisposable)
				{
					(entry as IDisposable).Dispose();
				}

				this.RemoveVertex(entry);
			}
		}

		private static readonly ILog log =
		LogManager.GetLogger(typeof(Graph<VERTEX, EDGE>));
	}
}
