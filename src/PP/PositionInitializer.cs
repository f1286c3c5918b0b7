/*
 * Places each new node at a random point in a 10-unit cube centred on the origin.
 */
using UnityEngine;

namespace PP
{
	public class PositionInitializer : NodeInitializer
	{
		public PositionInitializer(NodeInitializerData data)
			: base(data)
		{
		}
	
		public override void InitNode (PPNode node)
		{			
			node.Position.x = Random.Range(-5f, 5f);
			node.Position.y = Random.Range(-5f, 5f);
			node.Position.z = Random.Range(-5f, 5f);
		}
	}
}
