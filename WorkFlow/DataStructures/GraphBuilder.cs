/*
 * Loads XML workflow files into a graph. The files hold Nodes/Node elements (Id,
 * TelvirenFlowOperator) and Connections/Connection elements (From, To, optional OrderIndex). Build
 * fills the builder's own graph. Remove, Replace and Merge change a graph passed in. Merge and
 * Remove share a dictionary that counts how many merged files added each edge. Remove deletes an
 * edge only when its count falls to zero. CreateVertices always writes to _graph, which is why
 * Replace points _graph at its argument first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using log4net;
using WorkFlow.Interfaces;
using WorkFlow.Operators;
using WorkFlow.Operators.Builder;

namespace WorkFlow.DataStructures
{
	public class GraphBuilder<VERTEX,EDGE> where VERTEX : IVertex, new() where EDGE : IEdge, new ()
	{
		Graph<VERTEX, EDGE> _graph;
		private readonly IOperatorBuilder _operatorBuilder; 
		private static readonly string ORDER_INDEX = "OrderIndex";

		public GraphBuilder(IWorkflowServiceProvider serviceProvider)
		{			
			_operatorBuilder = new OperatorBuilder(serviceProvider);
			_graph = new Graph<VERTEX, EDGE>();
		}

		public Graph<VERTEX,EDGE> Build(string xmlFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlFile);
			XmlElement root = doc.DocumentElement;
			// The leading "//" makes XPath search the whole document, not just the root's
			// children.
			var vertexNodes = root.SelectNodes("//Nodes/Node");
			var edgeNodes = root.SelectNodes("//Connections/Connection");
			
			// Vertices come first because CreateEdges finds both ends by Id.
			CreateVertices(vertexNodes);
			CreateEdges(edgeNodes);

			// The same _graph instance is returned each time, so calling Build twice on one
			// builder adds to the same graph.
			return _graph;
		}

		public void Remove(Graph<VERTEX, EDGE> graph, string xmlFile,
			Dictionary<EDGE, int> conn)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlFile);
			XmlElement root = doc.DocumentElement;

			var vertexNodes = root.SelectNodes("//Nodes/Node");
			var edgeNodes = root.SelectNodes("//Connections/Connection");

			foreach (XmlNode edge in edgeNodes)
			{				
				var from = graph.VertexById(edge["From"].InnerText);
				var to = graph.VertexById(edge["To"].InnerText);

				if(from != null && to != null)
				{
					var edges = conn.Keys.Where(v => v.From().Id() == from.Id() && v.To().Id() == to.Id()).ToList();

					// The count drops by one only when exactly one key matches. A count of 2
					// becomes 1 and the edge stays; a count of 1 becomes 0, and the key and the
					// edge are removed.
					if (edges.Count() == 1 && (conn[edges.Last()]=conn[edges.Last()]-1)==0)
					{
						conn.Remove(edges.Last());

						graph.RemoveEdge(from, to);
					}
				}
				else
				{
					Console.WriteLine("Error at edge construction " + 
						edge.InnerText);
				}
			}

			graph.Prune();
		}

		public void Replace(Graph<VERTEX, EDGE> graph, string xmlFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlFile);

			// Must come before CreateVertices below, which adds the new Node elements to _graph.
			this._graph = graph;
			XmlElement root = doc.DocumentElement;
			var vertexNodes = root.SelectNodes("//Nodes/Node");
			var replacementVertsNodes = root.SelectNodes("//Replacements/Replace");

			var edgesTo = new Dictionary<VERTEX, List<EDGE>>();
			var edgesFrom = new Dictionary<VERTEX, List<EDGE>>();
			
			foreach (XmlNode node in replacementVertsNodes)
			{
				VERTEX v = graph.VertexById(node["Id"].InnerText);

				if (v != null)
				{
					// Despite the names, "to" holds v's outgoing edges and "from" its incoming
					// ones.
					var to = graph.Edges().Where(e => e.From().Id() == v.Id()).ToList();
					var from = graph.Edges().Where(e => e.To().Id() == v.Id()).ToList();

					foreach (EDGE edge in to)
					{
						graph.RemoveEdge(edge.From(), edge.To());
					}
					foreach (EDGE edge in from)
					{
						graph.RemoveEdge(edge.From(), edge.To());
					}

					// Dictionary.Add throws ArgumentException if the same Id appears twice under
					// Replacements.
					edgesTo.Add(v, to);
					edgesFrom.Add(v, from);
				}					
			}

			// Prune drops replaced vertices left isolated, so the Id lookups below find the newly
			// created vertex. If an old vertex survives, VertexById returns whichever of the two
			// comes first.
			graph.Prune();
			CreateVertices(vertexNodes);

			foreach (var entry in edgesTo)
			{
				foreach (var edge in entry.Value)
				{
					var key = graph.VertexById(entry.Key.Id());
					var val= graph.VertexById(edge.To().Id());
					if (key != null && val != null)
					{
						// Edges are re-added without any OrderIndex, so earlier ordering is not
						// kept.
						graph.AddEdge(key, val);
					}					
				}				
			}

			foreach (var entry in edgesFrom)
			{
				foreach (var edge in entry.Value)
				{
					var key = graph.VertexById(entry.Key.Id());
					var val = graph.VertexById(edge.From().Id());

					if (val != null && key != null)
					{
						// For incoming edges the looked-up neighbour is the source, so the
						// arguments are reversed.
						graph.AddEdge(val, key);
					}				
				}				
			}
		}

		public void Merge(Graph<VERTEX, EDGE> graph, string xmlFile,
			Dictionary<EDGE,int> conn)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlFile);
			XmlElement root = doc.DocumentElement;
			var vertexNodes = root.SelectNodes("//Nodes/Node");
			var edgeNodes = root.SelectNodes("//Connections/Connection");

			int vertexCount = 0;
			var vertices = new List<VERTEX>();

			foreach (XmlNode node in vertexNodes)
			{
				string id = node["Id"].InnerText;
				string oper = node["TelvirenFlowOperator"].InnerText;

				// Only Ids missing from the graph become new vertices; existing ones are only
				// counted.
				if(graph.VertexById(id) == null)
				{
					VERTEX vertex = new VERTEX();
					vertex.Construct(id, oper, _operatorBuilder);
					vertices.Add(vertex);
				}
				else
				{
					vertexCount++;
				}

				graph.Prune();
			}

			// If no Node Id already exists in the graph, nothing is merged. For example, a file
			// whose 3 nodes are all new leaves vertexCount at 0 and adds neither vertices nor
			// edges.
			if (vertexCount>0)
			{
				foreach (VERTEX v in vertices)
				{
					graph.AddVertex(v);
				}

				foreach (XmlNode edge in edgeNodes)
				{
					var from = graph.VertexById(edge["From"].InnerText);
					var to = graph.VertexById(edge["To"].InnerText);

					if (from != null && to != null)
					{
						var match = conn.Keys.Where(c => c.From().Id() == from.Id() && c.To().Id() == to.Id()).ToList();
						// With no matching key, a fresh EDGE is built to act as the counting key.
						var ed = match.Count > 0 ? match[0] : new EDGE();
						if (match.Count == 0)
						{
							ed.Construct(from, to);
						}
						int k;

						// A parseable OrderIndex gives an ordered edge; otherwise the plain
						// overload is used.
						if (HasOrderIndex(edge, out k))
						{
							graph.AddEdge(from, to, k);
						}
						else
						{
							graph.AddEdge(from, to);
						}
												
						// ed reuses the existing key with the same endpoints when there is one, so
						// an edge shared by several merged files is counted under a single key.
						conn[ed] = conn.ContainsKey(ed) ? conn[ed] + 1 : 1;
					}
					else
					{
						Console.WriteLine("Error at edge construction " +
							edge.InnerText);
					}
				}
			}			
		}

		private bool HasOrderIndex(XmlNode edge, out int index)
		{
			// When the element is missing, index stays 0. TryParse also sets 0 and returns false
			// on text it cannot parse.
			index = 0;
			if(edge[ORDER_INDEX] == null)
			{
				return false;
			}
			return Int32.TryParse(edge[ORDER_INDEX].InnerText, out index);

		}

		/// <summary>
		/// Ids are not checked for duplicates, so a repeated Id adds a second vertex that
		/// VertexById never returns.
		/// </summary>
		public void CreateVertices(XmlNodeList myVertices)
		{
			foreach (XmlNode node in myVertices)
			{
				VERTEX v = new VERTEX();
				// Every Node element needs Id and TelvirenFlowOperator children, or this throws a
				// NullReferenceException.
				string id = node["Id"].InnerText;
				string oper = node["TelvirenFlowOperator"].InnerText;
				v.Construct(id, oper,_operatorBuilder);
				_graph.AddVertex(v);
			}
		}

		public void CreateEdges(XmlNodeList myEdges)
		{
			foreach (XmlNode edge in myEdges)
			{
				var from = _graph.VertexById(edge["From"].InnerText);
				var to = _graph.VertexById(edge["To"].InnerText);

				if( from!=null && to != null)
				{
					_graph.AddEdge(from, to);
				}
				else
				{
					// Connections whose ends cannot be found are written to the console and
					// skipped.
					Console.WriteLine("Error at edge construction " +
						edge.InnerText);
				}
			}
		}
	}
}
