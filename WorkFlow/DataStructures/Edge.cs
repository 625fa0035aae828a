/*
 * Holds one directed connection between two vertices; both ends stay null until Construct stores
 * them, and From and To just return them.
 */
using WorkFlow.Interfaces;

namespace WorkFlow.DataStructures
{
	public class Edge<VERTEX> : IEdge where VERTEX : IVertex
	{
		private int OrderIndex { get; set; }
		private IVertex _from;
		private IVertex _to;
		
		public Edge()
		{

		}

		public void Construct(IVertex from, IVertex to)
		{
			this._from = from;
			this._to = to;
			this.OrderIndex = -1;
		}

		public IVertex From()
		{
			return _from;
		}

		public IVertex To()
		{
			return _to;
		}

	}
}
