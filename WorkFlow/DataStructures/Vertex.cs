using System;
using System.Collections.Generic;
using System.Linq;
using WorkFlow.Interfaces;

namespace WorkFlow.DataStructures
{
	public class Vertex : IVertex , IHasOrderedEdge
	{
		private class VertexOrderSortAsc : IComparer<Pair<int, IVertex>>
		{
			/// <summary>
			/// The sort is ascending by index. List.Sort is unstable, so edges with equal indexes can
			/// end up in any order.
			/// </summary>
			public int Compare(Pair<int, IVertex> c1, Pair<int, IVertex> c2)
			{
				return c1.First.CompareTo(c2.First);
			}
		}
		
		private string _id;
		private object _data;
		private int _depth;
		private List<IVertex> _edges;
		private List<Pair<int,IVertex>> _collection;

		public Vertex()
		{
			_id = null;
			_data = null;
			_depth = -1;
			_edges = new List<IVertex>();
			_collection = new List<Pair<int, IVertex>>();

		}

		public virtual void Construct(string id, object data ,IOperatorBuilder builder)
		{
			_id = id;
			_data = data;
		}

		public string Id()
		{
			return _id;
		}

		public object Data()
		{
			return _data;
		}

		public List<IVertex> Edges()
		{
			return _edges;
		}

		public void AddEdge(IVertex vertex)
		{
			// Unordered edges get index 0, so they sort before any edges with a positive index.
			AddEdge(vertex, 0);
		}

		public void AddEdge(IVertex vertex, int idx)
		{
			// Edges removed through Edges() leave _collection here, so they do not come back.
			_collection.RemoveAll(x => !_edges.Contains(x.Second));
			_collection.Add(new Pair<int, IVertex>(idx, vertex));
			this.Sort();
		}

		private void Sort()
		{			
			_collection.Sort(new VertexOrderSortAsc());
			// _edges is rebuilt on each sort.
			_edges = _collection.Select(x => x.Second).ToList();
		}

		public virtual void BroadCast(object obj, string message)
		{
			if(message=="depth")
			{
				// The vertex keeps the largest depth it has received, and its children get that
				// value plus one. There is no visited check, so a cycle would recurse without end.
				_depth = ((int)obj > _depth) ? (int)obj : _depth;
				obj = (int)obj + 1;
			}
			foreach(var edge in _edges)
			{
				edge.BroadCast(obj, message);
			}
		}

		public int Depth()
		{
			return _depth;
		}

		private class  Pair<T,U>
		{
			public Pair()
			{

			}

			public Pair(T first,U second)
			{
				this.First = first;
				this.Second = second;
			}

			public T First { get; set; }
			public U Second { get; set; }
		}
	}
}
