/*
 * Base for spawn-time steps: it holds the shared settings, and subclasses override InitNode to set
 * starting values.
 */
using UnityEngine;

namespace PP
{
	public class NodeInitializer
	{		
		protected NodeInitializerData _data;

		public NodeInitializer(NodeInitializerData data)
		{
			_data = data;			
		}

		public NodeInitializerData Data {
			get { return _data; }
		}
				
		public virtual void InitNode(PPNode node)
		{
						
		}
	}
}
