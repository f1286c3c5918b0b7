/*
 * Base for node behaviors. OnRebirth seeds per-node values on respawn and ModifyNode runs on every
 * step; by default both do nothing.
 */
using UnityEngine;

namespace PP
{
	public class NodeModifier
	{
		protected NodeModifierData _data;		

		public NodeModifier(NodeModifierData data) 
		{		
			_data = data;		
		}

		public NodeModifierData Data {
			get { return _data; }
		}

		public virtual void ModifyNode(PPNode node, float deltaTime)
		{		
		}

		public virtual void OnRebirth(PPNode node)
		{
		}
	}

}
